/*
 * Buys, places, runs and sells trains on a shared line and checks the Train, Station and Form
 * tables. line() lays grass over rows 95 to 124 and columns 90 to 149, one rail along row 101 and
 * two stations whose platforms sit on it. Some tests drive the train dialog with key sequences.
 * Others call buyTrain, place and frame directly, setting m_sba[2] to 0 before running time.
 */
using Xunit;

public class TrainTests
{
    /// <summary>
    /// Paused game: track on row 101 from x 100 to 130 (dead ends), stations at x 103 and 125 with
    /// platforms on the track, houses by the first and offices by the second.
    /// </summary>
    internal static MainCanvas line()
    {
        var a = Play.newGame();
        a.m_sba[2] = 1;
        for (int b = 0; b < 1800; b++)
            a.setMapTyp(95 + b / 60, 90 + b % 60, 2);
        Rail.add(10150, 10000, 10150, 13000);
        for (int x = 100; x < 130; x++)
            a.setMapTyp(101, x, 4, -1);
        foreach (int x in new[] { 103, 125 })
        {
            // The index returned by addStBuild is stored on the building's tile, and the platform
            // directly north of it on the track joins that station.
            a.setMapTyp(102, x, 8, Station.addStBuild(102, x));
            Rail.addForm(101, x);
            for (int y = 103; y < 106; y++)
                a.constructBuilding(y, x, x < 110 ? 15 : 27);
        }
        return a;
    }

    static void keys(MainCanvas a, params int[] k)
    {
        foreach (int b in k)
            Play.key(a, b);
    }

    [Fact]
    public void TrainsAreBoughtPlacedShownFollowedSoldAndRefused()
    {
        var a = line();
        long f = a.m_la[1];
        // Key 12 opens the train dialog, and this sequence buys one train of type 1 at
        // getCostTrain(1).
        keys(a, 12, 4, 4, 0, 0, 3, 4);
        Assert.Equal(1, a.m_bTrain);
        Assert.Equal(1, Train.m_Typ[0]);
        Assert.Equal(f - a.getCostTrain(1), a.m_la[1]);
        keys(a, 1, 4, 0, 3, 0, 0, 2, 4);
        Assert.Equal(2, Train.size());
        Assert.NotEqual(Train.m_Clr[0], Train.m_Clr[1]);
        // The cursor tile (101, 106) on the track is where the following keys place the chosen
        // train.
        a.m_swa[1] = 101;
        a.m_swa[2] = 106;
        keys(a, 4, 4, 4, 3, 4);
        Assert.Equal(1, Train.isArrange(1));
        Assert.Equal(1, Train.m_aRN[3]);
        keys(a, 4, 1, 4);
        Assert.Equal(1, a.m_iTrainIdx);
        keys(a, 4, 1, 1, 4);
        Assert.Equal(1, a.m_bTrainLock);
        keys(a, 5, 0, 4, 0, 4);
        Assert.Equal(-2, Train.m_aRN[0]);
        // With m_la[1] and m_la[3] at zero, the purchase is refused: row 2 stays empty and a
        // message waits.
        a.m_la[1] = a.m_la[3] = 0;
        keys(a, 1, 1, 4, 4);
        Assert.Equal(-1, a.getTrainOfRow(2));
        Assert.True(a.m_iMsgWait > 0);
    }

    [Fact]
    public void ATrainRunsBetweenPlatformsAndEarnsFares()
    {
        var a = line();
        // m_iBuyTrain picks the train type that buyTrain buys.
        a.m_iBuyTrain = 4;
        a.buyTrain();
        Train.place(0, 101, 110, 0);
        a.m_sba[2] = 0;
        long f = a.m_la[1];
        for (int b = 0; b < 48; b++)
            a.frame(6000);
        Assert.True(Station.m_PTM[1] > 0 && Train.m_IncomeY[0] > 0);
        // The funds gained, times 300000, must equal m_IncomeY[0] plus m_la[2].
        Assert.Equal(Train.m_IncomeY[0] + a.m_la[2], (a.m_la[1] - f) * 300000);
    }

    [Fact]
    public void ATrainBoughtIntoASoldTrainsRowStartsStandingEmptyAtNoPlatform()
    {
        var a = line();
        a.buyTrain();
        Train.place(0, 101, 110, 0);
        a.m_sba[2] = 0;
        // Runs at most 99 frames, until the train both carries passengers and has a positive m_SP.
        for (int b = 0; b < 99 && (Train.getTakeP(0) == 0 || Train.m_SP[0] <= 0); b++)
            a.frame(6000);
        a.sellTrain(0);
        a.buyTrain();
        // The train bought into slot 0 must start with none of the sold train's state: m_SP 0,
        // m_NF -1 and no passengers.
        Assert.Equal(new[] { 0, -1, 0 }, new[] { Train.m_SP[0], Train.m_NF[0], Train.getTakeP(0) });
    }

    [Fact]
    public void DeadEndsTurnTrainsStopsLastTheDwellAndRemovedTrackUnplaces()
    {
        var a = line();
        a.m_sba[2] = 0;
        a.buyTrain();
        Train.place(0, 101, 127, 0);
        long t = a.m_la[0];
        // Runs until m_SP turns negative, the dwell countdown, after the train from x 127 has
        // turned at the dead end.
        for (int i = 0; i < 999 && Train.m_SP[0] >= 0; i++)
            a.nextFrame(10000);
        // The time is not a multiple of 10000, so the stop falls inside a frame rather than at its
        // boundary.
        Assert.InRange(a.m_la[0] - t, 1680000, 1800000);
        Assert.NotEqual(0, a.m_la[0] % 10000);
        Assert.Equal(new[] { 1, -Train.DWELL }, new[] { Train.m_aRN[1], Train.m_SP[0] });
        // The train stands exactly at platform 1's rail position.
        Assert.Equal(Form.m_rp[1], Train.m_aRP[0]);
        int s = 0;
        for (int i = 0; i < 99 && Train.m_SP[0] < 0; i++)
            s += a.nextFrame(10000);
        // The values returned by nextFrame while dwelling must add up to DWELL exactly.
        Assert.Equal(Train.DWELL, s);
        Assert.Equal(0, Train.m_SP[0]);
        // Splitting the rail at x 12000 must leave the train on a rail it lies on.
        a.addPoint(10150, 12000, 0, 1);
        Assert.Equal(1, Rail.isOn(Train.m_aRN[0], Train.m_aRY[0], Train.m_aRX[0]));
        a.m_swa[1] = 101;
        a.m_swa[2] = 125;
        a.removeRail();
        // Removing the track tile at (101, 125), under the train, unplaces it.
        Assert.Equal(-1, Train.m_aRN[0]);
    }

    [Fact]
    public void PlatformsKeepTheirPlaceWhenTheirRailIsSplitOrCut()
    {
        var a = line();
        int[] b = Rail.getFormRYX(0), c = Rail.getFormRYX(1);
        // A split at x 12000 and a cut at x 110 must leave both platforms at the same rail points
        // and on valid rails.
        a.addPoint(10150, 12000, 0, 1);
        a.m_swa[1] = 101;
        a.m_swa[2] = 110;
        a.removeRail();
        Assert.Equal(b, Rail.getFormRYX(0));
        Assert.Equal(c, Rail.getFormRYX(1));
        Assert.Equal(2, Rail.isValid(Form.m_rail[0]) + Rail.isValid(Form.m_rail[1]));
    }

    [Fact]
    public void SelectOnATypeRowWithNoChosenKeepsTheDialogAsItIs()
    {
        var a = line();
        keys(a, 12, 4, 4, 3, 0, 0, 4);
        // Selecting on the type row with no train chosen keeps m_bBuyTrain at 1 and m_iYesNoY at
        // -2, and the two text rows keep different m_iaBC values.
        Assert.Equal(new[] { 1, -2 }, new[] { a.m_bBuyTrain, a.m_iYesNoY });
        Assert.NotEqual(TUW_Text.m_iaBC[TUWnd.getText(a.m_iWndBuyTrain, 1)], TUW_Text.m_iaBC[TUWnd.getText(a.m_iWndBuyTrain, 0)]);
        keys(a, 1, 1, 2, 4);
        Assert.Equal(1, Train.size());
    }
}
