/*
 * Starts new games through Play and checks map generation, town growth, day and month rollover,
 * and cursor, zoom, drag and menu input. Each test writes the static Station arrays or map tiles
 * that its asserts depend on and then runs frame with a fixed number of milliseconds.
 */
using Xunit;

public class MapTests
{
    [Fact]
    public void NewGameBuildsAMapOfFieldsForestsHousesAndOffices()
    {
        var a = Play.newGame();
        // Tile types are counted as indexes into 33 slots, so any type outside 0 to 32 would throw
        // here.
        int[] b = new int[33];
        foreach (sbyte t in a.m_sbaMapTyp)
        {
            b[t]++;
        }
        Assert.Equal(11, a.m_iState);
        Assert.True(b[2] > 30000 && b[3] > 1400);
        Assert.InRange(b[9] + b[10], 128, 131);
        Assert.Equal(48, b[21] + b[22]);
        Assert.Equal("1970/04/01 Wed", TUW_Text.m_sa[TUWnd.getText(a.m_iWndDate, 0)].m_s);
        Assert.True(a.m_la[1] > a.getCostTrain(0) + 20000);
    }

    [Fact]
    public void AnHourOfGameTimeGrowsTheTownAroundAStation()
    {
        var a = Play.newGame();
        // Clearing a 40 by 40 block to type 2 leaves a known area in which to count new buildings.
        for (int c = 40; c < 80; c++)
        {
            for (int d = 40; d < 80; d++)
            {
                a.setMapTyp(c, d, 2);
            }
        }
        a.RND_type = 1;
        a.RND_count = 1;
        Station.resize(1);
        Station.m_Y[0] = 60;
        Station.m_X[0] = 60;
        Station.m_PDH[0] = 1000000;
        // frame(6000) advances one hour of game time, as the "01:00" in the time window shows.
        a.frame(6000);
        Assert.Equal("01:00", TUW_Text.m_sa[TUWnd.getText(a.m_iWndTime, 0)].m_s);
        Assert.Equal(1, a.m_sdwa[14]);
        // One building on the cleared land, within 15 tiles of the station: the map's own
        // buildings may leave entries there that it takes over, so Building.size() can stay.
        int b = 0;
        // Building types start at 9, which is where getTileColor's second range begins.
        for (int c = 45; c <= 75; c++)
        {
            for (int d = 45; d <= 75; d++)
            {
                b += a.getMapTyp(c, d) >= 9 ? 1 : 0;
            }
        }
        Assert.Equal(1, b);
        Assert.Equal(0, Station.m_PDH[0]);
        a.m_sba[2] = 1;
        // A further frame leaves m_sdwa[14] at 1 once m_sba[2] is 1.
        a.frame(6000);
        Assert.Equal(1, a.m_sdwa[14]);
    }

    [Fact]
    public void NewDayAndMonthStartTheirTotalsAgain()
    {
        var a = Play.newGame();
        Station.resize(1);
        Station.m_PTM[0] = 9;
        // 90 days plus 29 days plus 23 hours. The hour that frame(6000) adds crosses a day
        // boundary and a month boundary together.
        a.m_la[0] = 7776000000L + 29L * 86400000L + 23L * 3600000L;
        a.m_sdwa[0] = 5;
        a.m_sdwa[7] = 6;
        a.m_sdwa[8] = 7;
        a.frame(6000);
        // The day and month totals reset, m_sdwa[8] is kept, and this month's passengers move to
        // last month.
        Assert.Equal(0, a.m_sdwa[0]);
        Assert.Equal(0, a.m_sdwa[7]);
        Assert.Equal(7, a.m_sdwa[8]);
        Assert.Equal(9, Station.m_PLM[0]);
        Assert.Equal(0, Station.m_PTM[0]);
    }

    [Fact]
    public void CursorZoomScrollAndCommandMenu()
    {
        var a = Play.newGame();
        Play.key(a, 0);
        Play.key(a, 3);
        Assert.Equal(129, a.m_swa[1]);
        Assert.Equal(129, a.m_swa[2]);
        int b = a.m_iBlockSize;
        a.m_iMouseWheel = -1;
        a.frame(16);
        Assert.True(a.m_iBlockSize < b);
        // A held left button at 2 with the mouse one tile lower than at the press models a drag,
        // which moves m_swa[5] by 100 from its base.
        a.m_iMouseL = 2;
        a.m_bCursorMap = 1;
        a.m_iMouseLY = 100;
        a.m_iMouseLX = 100;
        a.m_iMouseLRCY = a.m_swa[5];
        a.m_iMouseLRCX = a.m_swa[6];
        a.m_iMouseY = 100 + a.m_iBlockSize;
        a.m_iMouseX = 100;
        a.frame(16);
        Assert.Equal(a.m_iMouseLRCY + 100, a.m_swa[5]);
        a.m_iMouseL = 0;
        Play.key(a, 4);
        Assert.Equal(1, a.m_bCmd);
        Play.key(a, 4);
        Assert.Equal(1, a.m_bCRail);
        // The first cancel closes the track menu and the second closes the command menu.
        Play.key(a, 5);
        Play.key(a, 5);
        Assert.Equal(0, a.m_bCmd);
    }
}
