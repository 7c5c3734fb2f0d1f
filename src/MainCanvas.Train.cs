/// <summary>
/// Train commands (21: the train list) and the running of trains.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Placing the train of the chosen row: 1 while its tile is chosen, 2 its direction.
    /// </summary>
    public int m_iTrainPlace;

    /// <summary>
    /// The train list: select on an empty row buys a train (buy dialog), on a train's row opens its
    /// commands: place (tile, then direction), information, follow, sell. Cancel steps back.
    /// </summary>
    public void frameTrain(int ms)
    {
        int a, b = getTrainOfRow(m_iTrainS + m_iTrainC);
        string d = null;
        if (m_bTrainLock != 0)
        {
            setCursorTrain();
            if (m_sbaKey[4] == 1 || m_sbaKey[5] == 1)
            {
                m_bTrainLock = 0;
                m_iTrainIdx = -1;
            }
        }
        else if (m_bBuyTrain != 0)
        {
            a = checkYesNoKey(m_iWndBuyTrain, 1);
            if (a == 1 && buyTrain() == 0)
            {
                d = "Not enough funds for this train";
            }
            if (a != 0)
            {
                m_bBuyTrain = 0;
                m_bYesNo = 0;
            }
        }
        else if (m_iTrainPlace == 1)
        {
            a = checkCursorKeyM(ms);
            if (a == 1 && getMapTyp(m_swa[1], m_swa[2]) == 4 && Rail.getAllAngle16(m_swa[1], m_swa[2]).Length > 0)
            {
                m_iArrow = Rail.getAllAngle16(m_swa[1], m_swa[2])[0];
                m_iTrainPlace = 2;
            }
            else if (a == 1)
            {
                d = "Choose a track tile";
            }
            m_iTrainPlace = a == -1 ? 0 : m_iTrainPlace;
        }
        else if (m_iTrainPlace == 2)
        {
            a = checkArrowKey();
            if (a == 1)
            {
                Train.place(b, m_swa[1], m_swa[2], m_iArrow);
            }
            if (a != 0)
            {
                m_iArrow = -1;
                m_iTrainPlace = a == 1 ? 0 : 1;
            }
        }
        else if (m_bTrainCmd != 0)
        {
            a = checkWndKey(m_iWndTrainCmd);
            m_bTrainCmd = a == 0 ? 1 : 0;
            if (a == 1)
            {
                m_iTrainPlace = 1;
            }
            else if (a == 2)
            {
                m_iTrainIdx = b;
            }
            else if (a == 3 && Train.isArrange(b) == 0)
            {
                d = "The train is not placed";
            }
            else if (a == 3)
            {
                m_iTrainIdx = b;
                m_bTrainLock = 1;
            }
            else if (a == 4)
            {
                sellTrain(b);
                m_iTrainIdx = -1;
                d = string.Format("Sold for {0:N0}", getCostTrain(Train.m_Typ[b]) * 7 / 10);
            }
        }
        else if (m_bTrain != 0)
        {
            a = checkTrainListKey();
            if (a == 1 && b == -1)
            {
                m_bBuyTrain = 1;
                m_iBuyTrainClr = 0;
                startWndYesNo();
            }
            else if (a == 1)
            {
                m_bTrainCmd = 1;
                openWnd(m_iWndTrainCmd);
            }
            else if (a == -1)
            {
                m_bTrain = 0;
                m_iTrainIdx = -1;
                endCmd();
                return;
            }
        }
        // The list shows unless a train is being placed or followed.
        a = m_bTrain;
        m_bTrain = m_iTrainPlace + m_bTrainLock == 0 ? 1 : 0;
        if (a == 0 && m_bTrain != 0)
        {
            TUWnd2.select(m_iWndTrainList, m_iTrainC);
        }
        m_bCursorM = 1 - m_bTrain;
        putTrainList();
        if (d != null)
        {
            putMsg(new J_String(d), 2000);
        }
        repaint();
    }

    /// <summary>
    /// The train of list row r (its m_n), or -1.
    /// </summary>
    public int getTrainOfRow(int r)
    {
        int a;
        for (a = Train.size() - 1; a >= 0 && (Train.m_n[a] != r || Train.m_aRN[a * 2] == -2); a--)
        {
        }
        return a;
    }

    /// <summary>
    /// Runs the trains up to ms (advanceTrain_nextCount): riders get off at the platforms trains
    /// arrive at, and those who board a leaving train count in the demand of its station (as
    /// trainGetOff takes them back off it when brought back). The running cost is paid in whole
    /// fund units. Returns the ms run.
    /// </summary>
    public int advanceTrain(int ms)
    {
        Train.m_iDiaTime = getDiaTime();
        int[] a = advanceTrain_nextCount(ms);
        int b, c, d, f;
        for (b = 1; b < a.Length; b++)
        {
            c = a[b];
            d = Train.searchStIndex(c);
            f = Train.searchTakeIndex(c);
            f = c * 16 + (f == -1 ? 16 : f) - 1;
            if (d != -1 && Train.m_SP[c] < 0)
            {
                trainGetOff(c, d);
            }
            else if (d != -1 && f >= c * 16 && Station.m_aSS[f] == d)
            {
                Station.m_PDH[d] += Train.m_aPaH[f];
                Station.m_PDO[d] += Train.m_aPaO[f];
            }
        }
        if (m_la[2] >= 300000L)
        {
            addFund(-(m_la[2] / 300000L));
            m_la[2] %= 300000L;
        }
        return a[0];
    }

    /// <summary>
    /// Riders of kind t (0 from houses, 1 from offices), in sixteenths, who take a train from tile
    /// (y, x) in ring l around a station: the mirror of trainGetOff_main_main, with the building's
    /// "out" counter in place of "in". A building of the other kind gives a sixteenth.
    /// </summary>
    public int takeTrain_main(int y, int x, int l, int t)
    {
        int a = 0, b = getMapTyp(y, x), d = b - (b >= 21 ? 21 : 9), f = b >= 21 ? 1 : 0;
        if (b >= 9 && b <= 32)
        {
            a = (100 - getBuildingOut(y, x)) * pow_2(d) * (16 - l) * 16 / (RND_get(32) + 128);
            if (f != t)
            {
                a /= 16;
            }
            if (a > 0)
            {
                addBuildingOut(y, x, a / 2 / pow_2(d) + 1);
            }
        }
        return System.Math.Max(a, 0);
    }

    public void putTrainList()
    {
        int a, b;
        string c;
        for (a = 0; a < TRAIN_ROWS; a++)
        {
            b = getTrainOfRow(m_iTrainS + a);
            c = b == -1 ? "(empty)" : Train.isArrange(b) == 0 ? "not placed" : Train.m_SP[b] < 0 ? "stopped" : Train.m_SP[b] / 2000 + " km/h";
            TUWnd.setString(m_iWndTrainList, a, new J_String(b == -1 ? string.Format("{0,2} {1}", m_iTrainS + a + 1, c) : string.Format("{0,2} Type {1,-2} {2}", m_iTrainS + a + 1, Train.m_Typ[b] + 1, c)));
        }
    }

    /// <summary>
    /// Train m_iTrainIdx: type, speed and passengers, then its income of the day, month and year.
    /// </summary>
    public void putTrainState()
    {
        int a = m_iTrainIdx, b;
        string[] c =
        {
            string.Format("Train {0}  Type {1}", Train.m_n[a] + 1, Train.m_Typ[a] + 1),
            string.Format("Speed {0}/{1} km/h", System.Math.Max(0, Train.m_SP[a]) / 2000, Train.getMaxSP_km(a)),
            "Passengers " + Train.getTakeP(a),
            string.Format("Today      {0,12:N0}", Train.m_IncomeD[a] / 300000L),
            string.Format("This month {0,12:N0}", Train.m_IncomeM[a] / 300000L),
            string.Format("This year  {0,12:N0}", Train.m_IncomeY[a] / 300000L),
        };
        for (b = 0; b < 6; b++)
        {
            TUWnd.setString(b < 3 ? m_iWndTrainState : m_iWndTrainStateB, b % 3, new J_String(c[b]));
        }
    }

    /// <summary>
    /// The buy dialog: type with price and speed, colour with the channel being set in brackets.
    /// </summary>
    public void putBuyTrain()
    {
        int a;
        string b = "Colour";
        for (a = 1; a <= 3; a++)
        {
            b += string.Format(m_iBuyTrainClr == a ? " [{0} {1,3}]" : "  {0} {1,3} ", "RGB"[a - 1], getByteFromInt(BuyTrainClr[m_iBuyTrain], 3 - a));
        }
        TUWnd.setString(m_iWndBuyTrain, 0, new J_String(string.Format("< Type {0} >  {1:N0}  {2} km/h", m_iBuyTrain + 1, getCostTrain(m_iBuyTrain), Train.getSpeedOfType(m_iBuyTrain))));
        TUWnd.setString(m_iWndBuyTrain, 1, new J_String(b));
        TUWnd.setString(m_iWndBuyTrain, 2, new J_String("Buy this train?"));
    }

    /// <summary>
    /// Each placed train as a bar of its colour, edged in white, from its tail to its head.
    /// </summary>
    public void putTrains(Graphics g)
    {
        int a, b = System.Math.Max(4, m_iBlockSize / 3);
        for (a = 0; a < Train.size(); a++)
        {
            if (Train.isArrange(a) == 0)
            {
                continue;
            }
            int[] c = { getSXfromRX(Train.m_aRX[a * 2 + 1]), getPYfromRY(Train.m_aRY[a * 2 + 1]), getSXfromRX(Train.m_aRX[a * 2]), getPYfromRY(Train.m_aRY[a * 2]) };
            m_tug.setColor(0xFFFFFF);
            m_tug.drawLineD(c[0], c[1], c[2], c[3], b + 2);
            m_tug.setColor(Train.m_Clr[a]);
            m_tug.drawLineD(c[0], c[1], c[2], c[3], b);
        }
    }
}
