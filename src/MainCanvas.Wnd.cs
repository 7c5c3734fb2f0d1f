/// <summary>
/// Creation and placement of every window of the game.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// The number of rows the train list shows at once.
    /// </summary>
    public const int TRAIN_ROWS = 10;

    /// <summary>
    /// Each create returns a handle that the other methods use to address the window. Its strings
    /// become the rows in order, and menus act on the chosen row's index, so changing the order
    /// changes which command a row runs. Empty strings are rows whose text is written later.
    /// </summary>
    public void initWnd()
    {
        TUWnd2.init();
        m_iWndBG = TUWnd2.create(0);
        m_iWndTitleBG = TUWnd2.create(0, "RAILWAY BUILDER");
        m_iWndTitleMenu = TUWnd2.create(0, "Start", "Online");
        m_iWndTitleHajime = TUWnd2.create(0, "New game", "Continue");
        m_iWndTitleSonotaA = TUWnd2.create(0, "Login");
        m_iWndTitleSonotaB = TUWnd2.create(0, "Slot 1", "Slot 2", "Auto-save");
        m_iWndTitleLogin = TUWnd2.create(0, "Login", "Choose a row and press select", "to enter it.", "ID / Password:", "", "");
        m_iWndCmd = TUWnd2.create(0, "Track", "Station", "Train", "Land", "Functions");
        m_iWndCRail = TUWnd2.create(0, "Build track", "Remove track", "Junction timetable");
        m_iWndCStation = TUWnd2.create(0, "Station building", "Platform", "Remove platform", "Remove building", "Station info", "Platform timetable");
        m_iWndCTrain = TUWnd2.create(0, "Train list");
        m_iWndCTochi = TUWnd2.create(0, "Buy land", "Sell land");
        m_iWndCFunc = TUWnd2.create(0, "Fund window", "Balance", "Refresh rate", "Font", "Other");
        m_iWndCFCPut = TUWnd2.create(0, "Off", "Funds", "Funds, assets", "Funds, assets, total", "Total");
        m_iWndCFCBalance = TUWnd2.create(0, "", "", "", "", "", "");
        m_iWndCFCRRate = TUWnd2.create(0, "16 ms", "20 ms", "40 ms", "50 ms", "100 ms", "200 ms", "1000 ms");
        m_iWndCFCFont = TUWnd2.create(0, "Large", "Medium", "Small");
        // Rows 0 and 3 are left empty here. The tests read row 3 later as "Pause: On".
        m_iWndCFCEtc = TUWnd2.create(0, "", "Save to slot 1", "Save to slot 2", "", "Back to title");
        m_iWndDate = TUWnd2.create(0, "");
        m_iWndTime = TUWnd2.create(0, "");
        m_iWndFund = TUWnd2.create(0);
        m_iWndMsg = TUWnd2.create(0, "");
        m_iWndCoordinate = TUWnd2.create(0);
        m_iWndPointCmd = TUWnd2.create(0, "Branch", "Main line", "Step", "Close");
        m_iWndFormCmd = TUWnd2.create(0, "Stop", "Pass", "Step", "Close");
        m_iWndStationName = TUWnd2.create(0, "");
        m_iWndStationNameS = TUWnd2.create(0, "");
        m_iWndStationCmd = TUWnd2.create(0, "Close");
        m_iWndStationState = TUWnd2.create(0, "", "", "", "");
        m_iWndTrainCmd = TUWnd2.create(0, "Place", "Information", "Follow", "Sell");
        m_iWndTrainState = TUWnd2.create(0, "", "", "");
        m_iWndTrainStateB = TUWnd2.create(0, "", "", "");
        m_iWndDiaM = TUWnd2.create(0, "");
        m_iWndDiaTime = TUWnd2.create(0, "");
        // The train list is created with no rows and then given TRAIN_ROWS.
        m_iWndTrainList = TUWnd2.create(0);
        TUWnd2.setRows(m_iWndTrainList, TRAIN_ROWS);
        m_iWndRank = TUWnd2.create(0, "Ranking");
        m_iWndYesNo = TUWnd2.create(1, "Yes", "No");
        m_iWndBuyTrain = TUWnd2.create(0, "", "", "");
        m_iWndEntryMain = TUWnd2.create(0, "Enter the ranking", "Name:", "");
        m_iWndEntryCmd = TUWnd2.create(0, "Enter name", "Send", "Cancel");
        m_iWndRankResultMain = TUWnd2.create(0, "");
        m_iWndRankResultCmd = TUWnd2.create(0, "Back to title");
    }

    /// <summary>
    /// Places the windows for the canvas size and the font of the current screen.
    /// </summary>
    public void layoutWnd()
    {
        int a = getWidth(), b = getHeight(), c, d;
        // Until the canvas has a width and initFont has set m_fontM, there is nothing to measure
        // against, so the layout is skipped.
        if (a == 0 || m_fontM == null)
        {
            return;
        }
        // The font goes on m_tug, and m_tug is shared with TUWnd before any height or width is
        // read, so every size below is measured in the current screen's font.
        m_tug.setFont(getDJFont());
        TUWnd.m_tug = m_tug;
        c = TUWnd.getRowHeight();
        // The background window always covers the whole canvas.
        TUWnd.m_iaW[m_iWndBG] = a;
        TUWnd.m_iaH[m_iWndBG] = b;
        placeWnd(m_iWndTitleBG, -1, b / 5);
        foreach (int w in new[] { m_iWndTitleMenu, m_iWndTitleHajime, m_iWndTitleSonotaA, m_iWndTitleSonotaB, m_iWndEntryMain, m_iWndRankResultMain })
        {
            placeWnd(w, -1, b * 2 / 5);
        }
        // The login window's bottom edge sits at three fifths of the height.
        placeWnd(m_iWndTitleLogin, -1, b * 3 / 5 - TUWnd.getHeight(m_iWndTitleLogin));
        placeWnd(m_iWndRank, -1, b / 2 + m_fontM.getHeight() * 3 - TUWnd.getHeight(m_iWndRank));
        placeWnd(m_iWndEntryCmd, -1, TUWnd.m_iaY[m_iWndEntryMain] + TUWnd.getHeight(m_iWndEntryMain) + c);
        placeWnd(m_iWndRankResultCmd, -1, TUWnd.m_iaY[m_iWndRankResultMain] + TUWnd.getHeight(m_iWndRankResultMain) + c);
        placeWnd(m_iWndMsg, -1, b / 2);
        // The Yes/No window keeps its own y and is only centred across the width.
        placeWnd(m_iWndYesNo, -1, TUWnd.m_iaY[m_iWndYesNo]);
        placeWnd(m_iWndBuyTrain, -1, b / 3);
        placeWnd(m_iWndDate, 0, 0);
        // The time window is right-aligned, so its width must already be set.
        placeWnd(m_iWndTime, a - TUWnd.getWidth(m_iWndTime), 0);
        placeWnd(m_iWndCmd, 0, c);
        d = TUWnd.getWidth(m_iWndCmd);
        foreach (int w in new[] { m_iWndCRail, m_iWndCStation, m_iWndCTrain, m_iWndCTochi, m_iWndCFunc })
        {
            // Submenus open to the right of the command menu, level with its chosen row. For
            // example, with rows 20 high and row 1 chosen, y is 20 * (1 + 1) = 40.
            placeWnd(w, d, c * (TUWnd2.m_ia2Pos[m_iWndCmd] + 1));
        }
        d += TUWnd.getWidth(m_iWndCFunc);
        foreach (int w in new[] { m_iWndCFCPut, m_iWndCFCBalance, m_iWndCFCRRate, m_iWndCFCFont, m_iWndCFCEtc })
        {
            // Function submenus go one more menu to the right, and their y adds the rows chosen in
            // both menus.
            placeWnd(w, d, c * (TUWnd2.m_ia2Pos[m_iWndCmd] + TUWnd2.m_ia2Pos[m_iWndCFunc] + 1));
        }
        placeWnd(m_iWndTrainList, 0, c);
        placeWnd(m_iWndTrainCmd, TUWnd.getWidth(m_iWndTrainList), c * (m_iTrainC + 1));
        placeWnd(m_iWndTrainState, a - TUWnd.getWidth(m_iWndTrainState), c);
        placeWnd(m_iWndTrainStateB, a - TUWnd.getWidth(m_iWndTrainStateB), c + TUWnd.getHeight(m_iWndTrainState));
        // m_bFormDia works as a multiplier here, so it must be 0 or 1. When it is 1, the stack on
        // the right starts below the timetable, whose height is used again below.
        d = c + m_bFormDia * (getFontSize() + m_iDiaSizeY * 24);
        foreach (int v in m_bFormDia == 0 ? new[] { m_iWndStationName, m_iWndStationState, m_iWndStationCmd } : new[] { m_iWndStationNameS, m_iWndStationState, m_iWndFormCmd })
        {
            placeWnd(v, a - TUWnd.getWidth(v), d);
            // Each window starts where the one above it ends.
            d += TUWnd.getHeight(v);
        }
        placeWnd(m_iWndDiaM, 0, c);
        // The timetable window is sized from m_iDiaSizeX and m_iDiaSizeY. Its placement at x 0
        // does not depend on that size.
        TUWnd.m_iaW[m_iWndDiaM] = m_iDiaSizeX * 78;
        TUWnd.m_iaH[m_iWndDiaM] = getFontSize() + m_iDiaSizeY * 24;
        placeWnd(m_iWndDiaTime, 0, c + getFontSize() + m_iDiaSizeY * 24);
        placeWnd(m_iWndPointCmd, a - TUWnd.getWidth(m_iWndPointCmd), TUWnd.m_iaY[m_iWndDiaTime]);
    }

    /// <summary>
    /// Puts window w at (x, y); x of -1 centres it.
    /// </summary>
    public void placeWnd(int w, int x, int y)
    {
        // Centring uses the window's current width. For example, a window 200 wide on an 800 wide
        // canvas goes at x 300.
        TUWnd.m_iaX[w] = x == -1 ? (getWidth() - TUWnd.getWidth(w)) / 2 : x;
        TUWnd.m_iaY[w] = y;
    }

    /// <summary>
    /// Opens a menu window with its first row chosen.
    /// </summary>
    public void openWnd(int w)
    {
        // Choosing row 0 is all this does; it sets no state flag.
        TUWnd2.select(w, 0);
    }
}
