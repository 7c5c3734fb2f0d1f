/*
 * Drives station commands through Play.cmd and Play.key on a fresh game and checks map tiles,
 * funds and the Station, StBuild and Form tables. The game() helper lays grass over rows and
 * columns 100 to 109 and one track along row 101. Station buildings therefore go on row 102 or
 * below, and platforms go on row 101. Each test builds its own game but reads static tables, so
 * the steps inside a test depend on each other's order.
 */
using Xunit;

public class StationTests
{
    static MainCanvas game()
    {
        var a = Play.newGame();
        // Setting m_sba[2] to 1 pauses the game, as in the paused fixture of TrainTests.
        a.m_sba[2] = 1;
        for (int y = 100; y < 110; y++)
        {
            for (int x = 100; x < 110; x++)
            {
                // Rail coordinates below are tile times 100, so 10150 is the centre line of row
                // 101 and 10000 to 10900 spans x 100 to 109.
                a.setMapTyp(y, x, 2);
            }
        }
        // Track along row 101, x 100..108.
        Rail.add(10150, 10000, 10150, 10900);
        for (int x = 100; x < 109; x++)
        {
            // Marks each tile under the new rail as track, type 4, with index -1.
            a.setMapTyp(101, x, 4, -1);
        }
        return a;
    }

    [Fact]
    public void BuildingPlatformInfoAndRemoval()
    {
        var a = game();
        long f = a.m_la[1];
        // Command 2, row 0, builds a station building at (102, 104), and key 4 confirms it.
        Play.cmd(a, 2, 0, 102, 104);
        Play.key(a, 4);
        Assert.Equal(8, a.getMapTyp(102, 104));
        // The price is 15000 plus the tile's land value, both taken from the funds in m_la[1].
        Assert.Equal(f - 15000 - a.getLandValue(102, 104), a.m_la[1]);
        // Key 5 leaves the current command before the next one is chosen.
        Play.key(a, 5);
        Play.cmd(a, 2, 1, 101, 104);
        Play.key(a, 4);
        // The platform at (101, 104) joins the station of the building just south of it, is
        // written into the map index at y*256+x, and sits at rail point (10150, 10450), the centre
        // of its tile.
        int p = Form.searchIndex(101, 104);
        Assert.Equal(Station.searchIndex(102, 104), Form.m_st[p]);
        Assert.Equal(p, a.m_sdwaMapIdx[101 * 256 + 104]);
        Assert.Equal(new[] { 10150, 10450 }, Rail.getFormRYX(p));
        Play.key(a, 5);
        Play.cmd(a, 2, 4, 101, 104);
        Play.key(a, 4);
        // Row 4 on the platform opens the station window, and the first station is named "Station
        // 1".
        Assert.Equal(1, a.m_bStation);
        a.putStationState(a.m_iWndStationName);
        Assert.Equal("Station 1", TUW_Text.m_sa[TUWnd.getText(a.m_iWndStationName, 0)].m_s);
        Play.key(a, 4);
        Play.key(a, 5);
        // Row 2 removes the platform, clearing both the Form table and its map index entry.
        Play.cmd(a, 2, 2, 101, 104);
        Play.key(a, 4);
        Assert.Equal(-1, Form.searchIndex(101, 104));
        Assert.Equal(-1, a.m_sdwaMapIdx[101 * 256 + 104]);
        Play.key(a, 5);
        // Row 3 removes the building, and with its only tile gone, station slot 0 is freed and its
        // row set to -1.
        Play.cmd(a, 2, 3, 102, 104);
        Play.key(a, 4);
        Assert.Equal(0, a.getMapTyp(102, 104));
        Assert.Equal(-1, Station.m_Y[0]);
    }

    [Fact]
    public void BuildingsJoinBesideAndPlatformsAreRefusedOffTrackOrAway()
    {
        var a = game();
        // Buildings on touching tiles, rows 102 and 103, share one station, while row 105 starts
        // another.
        int b = Station.addStBuild(102, 104), c = Station.addStBuild(103, 104), d = Station.addStBuild(105, 104);
        Assert.Equal(StBuild.m_st[b], StBuild.m_st[c]);
        Assert.NotEqual(StBuild.m_st[b], StBuild.m_st[d]);
        // A second building on an occupied tile is refused with -1, and so is a platform at (101,
        // 106), which has no building beside it.
        Assert.Equal(-1, Station.addStBuild(103, 104));
        Assert.Equal(-1, Rail.addForm(101, 106));
        long f = a.m_la[1];
        // A platform at (104, 105) is off the track: funds stay the same, no Form is made and a
        // message waits.
        Play.cmd(a, 2, 1, 104, 105);
        Play.key(a, 4);
        Assert.Equal(f, a.m_la[1]);
        Assert.Equal(-1, Form.searchIndex(104, 105));
        Assert.NotEqual(0, a.m_iMsgWait);
        int p = Rail.addForm(101, 104);
        Assert.Equal(-1, Rail.addForm(101, 104));
        // Removing the first building moves the station's stored row to the remaining tile, 103.
        Station.removeStBuild(102, 104);
        Assert.Equal(103, Station.m_Y[StBuild.m_st[c]]);
        a.setMapTyp(103, 104, 8, c);
        // Removing the last building while platform p still belongs to the station is refused, so
        // the tile stays a building and p stays valid.
        Play.cmd(a, 2, 3, 103, 104);
        Play.key(a, 4);
        Assert.Equal(8, a.getMapTyp(103, 104));
        Assert.Equal(1, Form.isValid(p));
        // Clearing the whole 256 by 256 map index and rebuilding it with setMapIdxAll must restore
        // building c at 103*256+104.
        System.Array.Clear(a.m_sdwaMapIdx, 0, 65536);
        a.setMapIdxAll();
        Assert.Equal(c, a.m_sdwaMapIdx[103 * 256 + 104]);
    }

    [Fact]
    public void LandIsBoughtAtTheShownPriceAndSoldBackForNinetyFivePercent()
    {
        var a = game();
        long f = a.m_la[1], b, c;
        // Command 4, row 0, buys land from (105, 100). Keys 3, 3 and 0 move the other corner, and
        // the checks below show (106, 102) inside the area, priced in m_sqwCost.
        Play.cmd(a, 4, 0, 105, 100);
        Play.key(a, 4);
        Play.key(a, 3);
        Play.key(a, 3);
        Play.key(a, 0);
        b = a.m_sqwCost;
        Assert.Equal(string.Format("Buy for {0:N0}", b), TUW_Text.m_sa[TUWnd.getText(a.m_iWndMsg, 0)].m_s);
        Play.key(a, 4);
        // The first key 4 only asks yes or no, and the second one pays.
        Assert.Equal(1, a.m_bYesNo);
        Play.key(a, 4);
        Assert.Equal(f - b, a.m_la[1]);
        Assert.Equal(0, a.getMapTyp(106, 102));
        Play.key(a, 5);
        Play.cmd(a, 4, 1, 106, 100);
        Play.key(a, 4);
        Play.key(a, 3);
        c = a.m_sqwCost;
        Play.key(a, 4);
        Play.key(a, 4);
        // Selling pays back c * 95 / 100 with integer division, so a price of 1001 returns 950.
        Assert.Equal(f - b + c * 95 / 100, a.m_la[1]);
        // Only the sold tiles, (106, 100) to (106, 101), turn to type 1, while (105, 101) stays as
        // bought.
        Assert.Equal(1, a.getMapTyp(106, 101));
        Assert.Equal(0, a.getMapTyp(105, 101));
    }
}
