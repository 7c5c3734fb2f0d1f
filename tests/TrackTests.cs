/*
 * Builds and removes track through the rail cursor and checks the Rail and Bunki tables. game()
 * lays grass over rows 90 to 119 and columns 90 to 189 and opens the track command. to() moves the
 * cursor in rail units, then runs paint and one frame so the plan is priced into m_sqwCost.
 * start() fixes the first end, and build() confirms a plan and checks that exactly the shown price
 * was spent. line() gives the other tests a straight track from (10000, 10050) to (10500, 10050).
 */
using Xunit;
using SD = System.Drawing;

public class TrackTests
{
    /// <summary>
    /// A new game, grass around tile (100, 100), building track.
    /// </summary>
    static MainCanvas game()
    {
        var a = Play.newGame();
        for (int b = 9000; b < 12000; b++)
            a.setMapTyp(b / 100, b % 100 + 90, 2);
        // m_swa[1] and m_swa[2] are the cursor's tile row and column.
        a.m_swa[1] = a.m_swa[2] = 100;
        cmd(a, 0);
        return a;
    }

    static void cmd(MainCanvas a, int r)
    {
        // Key 10 opens the command menu, key 1 moves to the second row when r is positive, and key
        // 4 picks it, so cmd(a, 0) builds track and cmd(a, 1) removes it.
        Play.key(a, 10);
        if (r > 0) Play.key(a, 1);
        Play.key(a, 4);
    }

    /// <summary>
    /// Puts the rail cursor at (y, x) as the mouse does; paint prices the plan, a frame shows it.
    /// </summary>
    static long to(MainCanvas a, int y, int x)
    {
        a.m_swa[3] = (short)y;
        a.m_swa[4] = (short)x;
        using (var b = new SD.Bitmap(640, 480))
            a.paint(new Graphics(SD.Graphics.FromImage(b)));
        a.frame(16);
        return a.m_sqwCost;
    }

    static void start(MainCanvas a, int y, int x)
    {
        // After a build, the end point stays held as the new start (m_iFY is 10500 after line()),
        // so key 5 drops it before a fresh start is placed.
        if (a.m_iFY != -1) Play.key(a, 5);
        to(a, y, x);
        Play.key(a, 4);
    }

    /// <summary>
    /// Selects at (y, x), says yes when asked; returns the funds spent, checked against the price shown.
    /// </summary>
    static long build(MainCanvas a, int y, int x)
    {
        long b = a.m_la[1], c = to(a, y, x);
        Play.key(a, 4);
        // The yes/no question comes only for a priced plan, and for a zero price the second key 4
        // must spend nothing.
        Assert.Equal(c > 0 ? 1 : 0, a.m_bYesNo);
        Play.key(a, 4);
        Assert.Equal(c, b - a.m_la[1]);
        return c;
    }

    static string msg(MainCanvas a) => TUW_Text.m_sa[TUWnd.getText(a.m_iWndMsg, 0)].m_s;

    static MainCanvas line()
    {
        var a = game();
        start(a, 10000, 10050);
        Assert.True(to(a, 10500, 10050) > 500);
        Assert.StartsWith("Cost", msg(a));
        build(a, 10500, 10050);
        return a;
    }

    [Fact]
    public void BuildsAStraightLineAndADiagonal()
    {
        var a = line();
        // The midpoint (10300, 10050) lies on rail 0 only, and the tile under it, (104, 100), is
        // track.
        Assert.Equal(new[] { 0 }, Rail.getRailAll(10300, 10050));
        Assert.Equal(4, a.getMapTyp(104, 100));
        Assert.Equal(10500, a.m_iFY);
        start(a, 10000, 10300);
        build(a, 10400, 10700);
        // The plan rises 400 and runs 400 in rail units, so rail 1 is at 45 degrees.
        Assert.Equal(45, Rail.getAngle360(1));
    }

    [Fact]
    public void BranchesMakeJunctionsAtStartAndEnd()
    {
        var a = line();
        start(a, 10200, 10050);
        build(a, 10500, 10200);
        start(a, 10200, 9950);
        build(a, 10400, 10050);
        foreach (var p in new[] { new[] { 10200, 10050, 2 }, new[] { 10400, 10050, 4 } })
        {
            // Bunki.searchIndex takes tile coordinates, which are rail units divided by 100. Three
            // rails meet at each junction, and the ids flagged by isBranch must add up to 2 at the
            // start junction and to 4 at the end.
            int b = Bunki.searchIndex(p[0] / 100, p[1] / 100), c = 0;
            foreach (int r in Rail.searchRailEnd(p[0], p[1]))
                c += Bunki.isBranch(b, r) * r;
            Assert.Equal(p[2], c);
            Assert.Equal(3, Rail.searchRailEnd(p[0], p[1]).Length);
        }
    }

    [Fact]
    public void RemoveTakesTheTileOutOfItsRails()
    {
        var a = line();
        // Two presses of key 5 drop the held start and leave the build command.
        Play.key(a, 5);
        Play.key(a, 5);
        cmd(a, 1);
        a.m_swa[1] = 102;
        a.m_swa[2] = 100;
        long b = a.m_la[1];
        Play.key(a, 4);
        // Removing one track tile costs 100 and cuts the rail around it, so one piece now ends at
        // 10200 and the other starts at 10300.
        Assert.Equal(100, b - a.m_la[1]);
        Assert.Equal(0, a.getMapTyp(102, 100));
        Assert.Equal(10200, Rail.m_iTY[Rail.searchRailEnd(10000, 10050)[0]]);
        Assert.Equal(10300, Rail.m_iFY[Rail.searchRailEnd(10500, 10050)[0]]);
    }

    [Fact]
    public void RefusesWhatCannotBeBuiltAndCrossesOnlyAtWideAngles()
    {
        var a = line();
        build(a, 10500, 10400);
        build(a, 10100, 10050);
        start(a, 10000, 10300);
        build(a, 10400, 10700);
        build(a, 10800, 10300);
        // This plan is refused, so build() saw a zero price and the message gives the reason.
        Assert.Equal("Track cannot be built there", msg(a));
        start(a, 10400, 10300);
        build(a, 10000, 10700);
        Assert.Equal(10700, Rail.m_iTX[2]);
        start(a, 10000, 11000);
        build(a, 10500, 10900);
        Assert.Equal(117, Rail.getAngle360(3));
        start(a, 10100, 10750);
        build(a, 10500, 10950);
        // The plan asks for x 10950, but rail 4 ends at 10800.
        Assert.Equal(10800, Rail.m_iTX[4]);
    }
}
