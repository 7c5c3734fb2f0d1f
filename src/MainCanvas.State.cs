/// <summary>
/// The state machine: one call of frame per refresh turns the input into the actions of the
/// current screen (m_iState).
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Game milliseconds that pass in one real millisecond.
    /// </summary>
    public const int TIME_RATE = 600;

    /// <summary>
    /// Start of a new game, 1970-04-01 00:00, in ms. The game ends five years later at
    /// 165542400000.
    /// </summary>
    public const long START_TIME = 7776000000L;

    public void frame(int ms)
    {
        int a;
        m_scanKey(ms);
        switch (m_iState)
        {
            case 0:
                initKey();
                initWnd();
                m_iFY = -1;
                m_iArrow = -1;
                m_iTrainIdx = -1;
                setTitle(2, m_iWndTitleMenu);
                break;
            case 2:
                a = checkWndKey(m_iWndTitleMenu);
                if (a == 1)
                {
                    setTitle(3, m_iWndTitleHajime);
                }
                else if (a == 2)
                {
                    setTitle(4, m_iWndTitleSonotaA);
                }
                break;
            case 3:
                a = checkWndKey(m_iWndTitleHajime);
                if (a == 1)
                {
                    newGame();
                }
                else if (a == 2)
                {
                    setTitle(7, m_iWndTitleSonotaB);
                }
                else if (a < 0)
                {
                    setTitle(2, m_iWndTitleMenu);
                }
                break;
            case 4:
                a = checkWndKey(m_iWndTitleSonotaA);
                if (a == 1)
                {
                    startLogin();
                }
                else if (a < 0)
                {
                    setTitle(2, m_iWndTitleMenu);
                }
                break;
            case 5:
            case 6:
                frameLogin();
                break;
            case 7:
                a = checkWndKey(m_iWndTitleSonotaB);
                if (a > 0)
                {
                    loadGame(a - 1);
                }
                else if (a < 0)
                {
                    setTitle(3, m_iWndTitleHajime);
                }
                break;
            case 11:
                frameGame(ms);
                break;
            case 12:
            case 13:
            case 14:
            case 15:
                frameOnline();
                break;
        }
        if (m_iMsgWait > 0)
        {
            m_iMsgWait -= ms;
            if (m_iMsgWait <= 0)
            {
                m_iMsgWait = 0;
                repaint();
            }
        }
        if (m_iMouseL == -1)
        {
            m_iMouseL = 0;
        }
        else if (m_iMouseL > 0)
        {
            m_iMouseL++;
        }
        m_iMouseR = 0;
        m_iMouseWheel = 0;
    }

    /// <summary>
    /// Goes to title screen s with menu w, its first row chosen.
    /// </summary>
    public void setTitle(int s, int w)
    {
        m_iState = s;
        openWnd(w);
        repaint();
    }

    public void newGame()
    {
        int a;
        RND_type = (int)(Module1.timeGetTime() % 1048575) + 1;
        RND_count = 1;
        Station.resize(0);
        StBuild.resize(0);
        Form.resize(0);
        Train.resize(0);
        Building.resize(0);
        Bunki.init(256);
        for (a = 0; a < 15; a++)
        {
            m_sba[a] = 0;
            m_sdwa[a] = 0;
        }
        m_sba[4] = 1;
        m_sba[5] = 1;
        createMap();
        m_la[0] = START_TIME;
        m_la[1] = 500000L;
        m_la[2] = 0L;
        m_la[3] = 0L;
        m_swa[0] = 3;
        m_swa[1] = 128;
        m_swa[2] = 128;
        m_swa[5] = 12850;
        m_swa[6] = 12850;
        enterGame();
    }

    /// <summary>
    /// Shows the game screen for the game now held: the derived state is set afresh.
    /// </summary>
    public void enterGame()
    {
        m_iState = 11;
        m_bCmd = 0;
        endCmd();
        m_iTrainIdx = -1;
        m_bTrainLock = 0;
        m_iNextCount = 0;
        m_lSaveDT = m_la[0];
        setBeforeDate();
        renewBlockSize(0);
        setFund();
        putDT();
        repaint();
    }

    /// <summary>
    /// Keeps the current day (yyyymmdd), month (yyyymm) and year, to see when they change.
    /// </summary>
    public void setBeforeDate()
    {
        Calendar a = Calendar.getInstance();
        a.setTimeInMillis(m_la[0]);
        m_iBeforeYear = a.get(4);
        m_iBeforeMonth = m_iBeforeYear * 100 + a.get(5);
        m_iBeforeDay = m_iBeforeMonth * 100 + a.get(6);
    }

    /// <summary>
    /// Runs the game time that has passed in steps of nextFrame, which hands back control at
    /// each train event and every 10 game seconds.
    /// </summary>
    public void frameGame(int ms)
    {
        int a;
        m_iNextCount = m_sba[2] > 0 ? 0 : System.Math.Min(m_iNextCount + ms * TIME_RATE, 3600000);
        while (m_iNextCount > 0 && m_la[0] < 165542400000L && (a = nextFrame(m_iNextCount)) > 0)
        {
            m_iNextCount -= a;
            renewDate();
            repaint();
        }
        if (m_la[0] >= 165542400000L)
        {
            endGame();
            return;
        }
        if (m_bCmd != 0)
        {
            frameCmd();
        }
        else
        {
            switch (m_iCmdNow / 10)
            {
                case 0:
                    if (m_iCmdNow == 0)
                    {
                        frameBrowse(ms);
                    }
                    else
                    {
                        frameRail(ms);
                    }
                    break;
                case 1:
                    frameStation(ms);
                    break;
                case 2:
                    frameTrain(ms);
                    break;
                case 3:
                    frameLand(ms);
                    break;
                default:
                    frameFunc();
                    break;
            }
        }
    }

    /// <summary>
    /// Day, month and year totals start again when their period changes; a new month moves
    /// each station's passengers of this month to last month.
    /// </summary>
    public void renewDate()
    {
        int a, b;
        Calendar c = Calendar.getInstance();
        c.setTimeInMillis(m_la[0]);
        int[] d = { m_iBeforeDay, m_iBeforeMonth, m_iBeforeYear };
        int[] f = { (c.get(4) * 100 + c.get(5)) * 100 + c.get(6), c.get(4) * 100 + c.get(5), c.get(4) };
        for (a = 0; a < 3 && d[a] != f[a]; a++)
        {
            m_sdwa[a] = 0;
            m_sdwa[6 + a] = 0;
            for (b = 0; b < Train.size(); b++)
            {
                if (a == 0)
                {
                    Train.m_IncomeD[b] = 0L;
                }
                else if (a == 1)
                {
                    Train.m_IncomeM[b] = 0L;
                }
                else
                {
                    Train.m_IncomeY[b] = 0L;
                }
            }
            if (a == 1)
            {
                for (b = 0; b < Station.size(); b++)
                {
                    Station.m_PLM[b] = Station.m_PTM[b];
                    Station.m_PTM[b] = 0;
                }
            }
        }
        if (a > 0)
        {
            setBeforeDate();
            setFund();
        }
    }

    /// <summary>
    /// The map with the tile cursor: select opens the command menu, '*' and the wheel zoom.
    /// </summary>
    public void frameBrowse(int ms)
    {
        m_bCursorM = 1;
        m_bCursorR = 0;
        if (m_iMouseWheel != 0 && m_swa[0] - m_iMouseWheel >= 1 && m_swa[0] - m_iMouseWheel <= 7)
        {
            renewBlockSize(-m_iMouseWheel);
            repaint();
        }
        if (checkCursorKeyM(ms) == 1)
        {
            m_bCmd = 1;
            openWnd(m_iWndCmd);
            repaint();
        }
    }

    /// <summary>
    /// '*' cycles the zoom, soft key 2 switches 2D and 3D, the digits 1..5 open the menus of the
    /// command menu's rows.
    /// </summary>
    public void checkFunctionKey()
    {
        int a;
        if (m_sbaKey[6] == 1)
        {
            renewBlockSize(-1);
            repaint();
        }
        if (m_sbaKey[8] == 1)
        {
            change3D();
        }
        for (a = 1; a <= 5; a++)
        {
            if (m_sbaKey[9 + a] == 1 && m_iCmdNow == 0)
            {
                m_bCmd = 1;
                TUWnd2.select(m_iWndCmd, a - 1);
                openSubCmd(a - 1);
            }
        }
    }

    /// <summary>
    /// The command menu and its sub menus; a pick in a sub menu starts that command.
    /// </summary>
    public void frameCmd()
    {
        int a;
        if (m_bCFCPut + m_bCFCBalance + m_bCFCRRate + m_bCFCFont + m_bCFCEtc != 0)
        {
            frameFunc();
        }
        else if (m_bCFunc != 0)
        {
            a = checkWndKey(m_iWndCFunc);
            if (a > 0)
            {
                openFunc(a - 1);
            }
            else if (a < 0)
            {
                m_bCFunc = 0;
            }
        }
        else if (m_bCRail + m_bCStation + m_bCTrain + m_bCTochi != 0)
        {
            int b = m_bCRail != 0 ? m_iWndCRail : m_bCStation != 0 ? m_iWndCStation : m_bCTrain != 0 ? m_iWndCTrain : m_iWndCTochi;
            a = checkWndKey(b);
            if (a > 0)
            {
                a += TUWnd2.m_ia2Pos[m_iWndCmd] * 10;
                closeCmd();
                startCmd(a);
            }
            else if (a < 0)
            {
                m_bCRail = m_bCStation = m_bCTrain = m_bCTochi = 0;
            }
        }
        else
        {
            a = checkWndKey(m_iWndCmd);
            if (a > 0)
            {
                openSubCmd(a - 1);
            }
            else if (a < 0)
            {
                m_bCmd = 0;
            }
        }
        repaint();
    }

    /// <summary>
    /// Starts command c: 1..3 track, 11..16 station, 21 train list, 31..32 land.
    /// </summary>
    public void startCmd(int c)
    {
        m_iCmdNow = c;
        m_iFY = -1;
        m_iFT = 0;
        m_bCursorR = c == 1 ? 1 : 0;
        m_bCursorM = 1 - m_bCursorR;
        if (c == 1)
        {
            setRYXfromAYX();
        }
        repaint();
    }

    public void openSubCmd(int n)
    {
        int[] a = { m_iWndCRail, m_iWndCStation, m_iWndCTrain, m_iWndCTochi, m_iWndCFunc };
        m_bCRail = n == 0 ? 1 : 0;
        m_bCStation = n == 1 ? 1 : 0;
        m_bCTrain = n == 2 ? 1 : 0;
        m_bCTochi = n == 3 ? 1 : 0;
        m_bCFunc = n == 4 ? 1 : 0;
        openWnd(a[n]);
        repaint();
    }

    public void closeCmd()
    {
        m_bCmd = m_bCRail = m_bCStation = m_bCTrain = m_bCTochi = m_bCFunc = 0;
        m_bCFCPut = m_bCFCBalance = m_bCFCRRate = m_bCFCFont = m_bCFCEtc = 0;
        repaint();
    }

    /// <summary>
    /// Back to the map with the tile cursor.
    /// </summary>
    public void endCmd()
    {
        m_iCmdNow = 0;
        m_bCursorM = 1;
        m_bCursorR = 0;
        m_iFY = -1;
        m_iFT = 0;
        m_iArrow = -1;
        m_bYesNo = 0;
        repaint();
    }
}
