using Xunit;

public class DiaTests
{
    /// <summary>
    /// A paused new game at slot s of the day.
    /// </summary>
    static MainCanvas game(int s)
    {
        var a = Play.newGame();
        a.m_sba[2] = 1;
        a.m_la[0] += s * 600000L - a.m_la[0] % 86400000L;
        return a;
    }

    /// <summary>
    /// With the cursor on (y, x), picks row r of menu digit m, selects the tile, then presses k.
    /// </summary>
    static void open(MainCanvas a, int y, int x, int m, int r, params int[] k)
    {
        Play.cmd(a, m, r, y, x);
        Play.key(a, 4);
        keys(a, k);
    }

    static void keys(MainCanvas a, params int[] k)
    {
        foreach (int b in k)
            Play.key(a, b);
    }

    [Fact]
    public void JunctionMorningToTheBranch()
    {
        var a = game(36);
        int n = Bunki.add(10250, 10050, 45);
        // Step: 1 hour, Branch at 6:00, three hours right, Branch; Main line 7:00 .. 8:00.
        open(a, Bunki.m_my[n], Bunki.m_mx[n], 1, 2, 1, 1, 4, 0, 0, 4, 3, 3, 3, 4, 2, 2, 1, 4, 3, 4);
        Assert.Equal(1, a.m_bPointDia);
        sbyte[] b = a.toASBFromABit(Bunki.m_sbaDia, n * 18, 18);
        for (int s = 0; s < 144; s++)
            Assert.Equal(s >= 36 && s <= 54 && (s < 42 || s > 48) ? 1 : 0, b[s]);
        keys(a, 1, 1, 4);
        Assert.Equal(0, a.m_bPointDia + a.m_iCmdNow);
    }

    [Fact]
    public void PlatformPassWrapsPastMidnightAndCancelCloses()
    {
        var a = game(141);
        int n = Form.add(0, 0, 0, 101, 104);
        // Pass from 23:30 four slots right, to 0:10; then Stop on 23:40 alone.
        open(a, 101, 104, 2, 5, 1, 4, 3, 3, 3, 3, 4);
        Assert.Equal(1, a.m_iDiaPos);
        keys(a, 0, 2, 2, 2, 4, 4);
        for (int s = 0; s < 144; s++)
            Assert.Equal(s == 141 || s == 143 || s < 2 ? 1 : 0, Form.m_DD[n * 144 + s]);
        Play.key(a, 5);
        Assert.Equal(0, a.m_bFormDia + a.m_iCmdNow);
    }

    [Fact]
    public void TrainsPassPlatformsAndTakeTheBranchInTheirSlots()
    {
        var a = TrainTests.line();
        a.m_sba[2] = 0;
        a.addPoint(10150, 12000, 45, 1);
        int b = Rail.add(10150, 12000, 11150, 13000), c = 0, d;
        for (d = 0; d < 144; d++)
        {
            Form.m_DD[144 + d] = 1;
        }
        a.buyTrain();
        Train.place(0, 101, 110, 0);
        for (d = 0; d < 3000 && Train.m_SP[0] >= 0; d++)
        {
            a.nextFrame(10000);
        }
        Assert.Equal(0, Train.m_NF[0]);
        for (d = 0; d < 144; d++)
        {
            a.setABit(Bunki.m_sbaDia, d, 1);
        }
        Train.place(0, 101, 110, 0);
        for (d = 0; d < 300; d++)
        {
            a.nextFrame(10000);
            c |= Train.m_aRN[0] == b ? 1 : 0;
        }
        Assert.Equal(1, c);
    }
}
