/*
 * Runs the core of a tile-based railway and town simulation on a 256×256 map. Map layers, the game
 * clock, funds and both cursors live in shared arrays. Key and mouse input becomes cursor moves
 * and dialog choices, trains, passengers and town growth advance over time, and the 2D or 3D view
 * is drawn. Cells are addressed as y*256+x, rail positions are cells×100, and screen positions
 * scale by m_iBlockSize around the view centre. nextFrame drives time hour by hour, calling
 * advanceTrain and then renewPassenger and develop at each new hour. Building, buying and selling
 * go through addFund and the asset total m_la[3].
 */
using System;

internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// Generator state for RND_get: RND_count runs 1..2047, and RND_type moves on each time the
    /// count wraps.
    /// </summary>
    public int RND_type;
    public int RND_count;
    /// <summary>
    /// Screen state: paint draws nothing below 2 and picks its layout from m_iState - 2.
    /// </summary>
    public int m_iState;
    /// <summary>
    /// Handles of windows drawn by TUWnd2.put, one for each panel of the title, menu, dialog and
    /// game screens.
    /// </summary>
    public int m_iWndBG, m_iWndTitleBG, m_iWndTitleMenu, m_iWndTitleHajime, m_iWndTitleSonotaA, m_iWndTitleSonotaB,
        m_iWndTitleLogin;
    public int m_iWndCmd, m_iWndCRail, m_iWndCTrain, m_iWndCStation, m_iWndCTochi, m_iWndCFunc, m_iWndCFCPut,
        m_iWndCFCBalance, m_iWndCFCRRate, m_iWndCFCFont, m_iWndCFCEtc;
    public int m_iWndDate, m_iWndFund, m_iWndTime, m_iWndMsg;
    public int m_iWndCoordinate;
    public int m_iWndPointCmd, m_iWndFormCmd, m_iWndStationName, m_iWndStationNameS, m_iWndStationCmd, m_iWndStationState;
    public int m_iWndTrainCmd, m_iWndTrainState, m_iWndTrainStateB, m_iWndDiaM, m_iWndDiaTime;
    public int m_iWndTrainList, m_iWndRank;
    public int m_iWndYesNo, m_iWndBuyTrain;
    public int m_iWndEntryMain, m_iWndEntryCmd;
    public int m_iWndRankResultMain, m_iWndRankResultCmd;
    /// <summary>
    /// Nonzero while the message window is shown; key input and mouse clicks reset it to 0.
    /// </summary>
    public int m_iMsgWait;
    /// <summary>
    /// paint sets m_bPaint while drawing and clears both m_bPaint and m_bRepaint when done.
    /// </summary>
    public int m_bRepaint, m_bPaint, m_bSend, m_bLogin;
    /// <summary>
    /// processIMEEvent sets this to 3, and paint draws nothing while it is nonzero.
    /// </summary>
    public static int m_b2IME;

    /// <summary>
    /// Stores the IME text in the shared string and raises the flag that makes paint hold off.
    /// </summary>
    public override unsafe void processIMEEvent(sbyte* s)
    {
        m_sIME.op_Assign(s);
        m_b2IME = 3;
    }

    /// <summary>
    /// Drawing wrapper shared with TUW_Text and TUWnd; paint points its Graphics at the one being
    /// drawn.
    /// </summary>
    public readonly TUGrph m_tug = new TUGrph();

    /// <summary>
    /// Fills the 19 keypad masks that m_scanKey tests against the raw state. The array index is the
    /// key index used by m_sbaKey and m_swaKey everywhere else, so the order must not change.
    /// </summary>
    public void initKey()
    {
        m_iaKA[0] = 131072;
        m_iaKA[1] = 524288;
        m_iaKA[2] = 65536;
        m_iaKA[3] = 262144;
        m_iaKA[4] = 1048576;
        m_iaKA[5] = 2097153;
        m_iaKA[6] = 1024;
        m_iaKA[7] = 2097152;
        m_iaKA[8] = 4194304;
        m_iaKA[9] = 1;
        m_iaKA[10] = 2;
        m_iaKA[11] = 4;
        m_iaKA[12] = 8;
        m_iaKA[13] = 16;
        m_iaKA[14] = 32;
        m_iaKA[15] = 64;
        m_iaKA[16] = 128;
        m_iaKA[17] = 256;
        m_iaKA[18] = 512;
    }

    public byte initFont()
    {
        // Fonts are sized from the shorter screen side. A size of 0 means nothing is loaded yet.
        // DJFont.m_iScr caches the side already used, so an unchanged size returns 1 without
        // reloading.
        int b = ((getHeight() < getWidth()) ? getHeight() : getWidth());
        if (b == 0)
        {
            return 0;
        }
        else if (DJFont.m_iScr == b)
        {
            return 1;
        }
        DJFont.m_iScr = b;
        m_fontM = DJFont.getFont(3);
        m_fontS = DJFont.getFont(2);
        m_fontT = DJFont.getFont(1);
        return 1;
    }

    /// <summary>
    /// Updates every key's state from the raw keypad bits and returns those bits. m_sbaKey holds 0
    /// when released, 1 on the first frame down, 2 while held and 3 on a repeat. Callers test
    /// (m_sbaKey &amp; 1) == 1 to act on the press and on each repeat.
    /// </summary>
    public int m_scanKey(int ms)
    {
        int a, b;
        int c = getKeypadState();

        for (a = 0; a < 19; a++)
        {
            if ((c & m_iaKA[a]) == 0)
            {
                // A key just released resets its timer. While it stays up, the timer counts
                // released time as negative ms, held at no lower than -32768 so the short cannot
                // wrap. Example: at -32760 with ms 16, only 8 is subtracted.
                if (m_swaKey[a] > 0)
                {
                    m_swaKey[a] = 0;
                }
                else
                {
                    b = ms < m_swaKey[a] + 32768 ? ms : m_swaKey[a] + 32768;
                    m_swaKey[a] = (short)(m_swaKey[a] - b);
                }
                m_sbaKey[a] = 0;
            }
            else
            {
                if (m_sbaKey[a] == 0)
                {
                    m_sbaKey[a] = 1;
                    m_swaKey[a] = 0;
                }
                else
                {
                    // While held, the timer adds ms. At 192 ms it fires a repeat (state 3) and
                    // drops back to 160, so later repeats come every 32 ms of holding.
                    m_swaKey[a] = (short)(m_swaKey[a] + ms);
                    m_sbaKey[a] = 2;
                    if (m_swaKey[a] >= 192)
                    {
                        m_swaKey[a] = 160;
                        m_sbaKey[a] = 3;
                    }
                }
            }
        }

        return c;
    }

    /// <summary>
    /// Length of a zero-terminated byte string: the index of the first zero, or the whole array
    /// length when there is none.
    /// </summary>
    public int m_strlen(sbyte[] a)
    {
        int b;
        for (b = 0; b < a.Length; b++)
        {
            if (a[b] == 0)
            {
                break;
            }
        }
        return b;
    }

    /// <summary>
    /// Deterministic generator. It divides a fixed constant minus RND_type by the call counter and
    /// returns the remainder mod n, so results lie in 0..n-1 for positive n, and n must not be 0.
    /// Example with RND_type 1, RND_count 1 and n 8: 1561650089 % 8 = 1, and the count becomes 2.
    /// The same state always gives the same sequence.
    /// </summary>
    public int RND_get(int n)
    {
        // Counts outside 1..2047 restart at 1 and move RND_type on, so every call divides by a
        // small positive count.
        if (RND_count < 1 || RND_count > 2047)
        {
            RND_count = 1;
            RND_type++;
        }
        if (RND_type < 1 || RND_type > 1048575)
        {
            RND_type = 1;
        }
        int a;
        int b = (1561650090 - RND_type) / RND_count;
        RND_count++;
        a = b % n;

        return a;
    }

    public int abs(int n)
    {
        int a = ((n > 0) ? n : -n);
        return a;
    }

    /// <summary>
    /// Decimal digit count of |n|, capped at 12; 0 gives 1. Example: -12345 gives 5.
    /// </summary>
    public int getKeta(long n)
    {
        if (n < 0L)
        {
            n = -n;
        }
        int a = ((n < 10L) ? 1 : ((n < 100L) ? 2 : ((n < 1000L) ? 3 : ((n < 10000L) ? 4 : ((n < 100000L) ? 5 : ((n < 1000000L) ? 6 : ((n < 10000000L) ? 7 : ((n < 100000000L) ? 8 : ((n < 1000000000L) ? 9 : ((n < 10000000000L) ? 10 : ((n < 100000000000L) ? 11 : 12)))))))))));

        return a;
    }

    public int getKeta(int n)
    {
        int a = getKeta((long)n);
        return a;
    }

    /// <summary>
    /// Returns 1, -1 or 0. selectRegion uses it to step toward the far corner of a rectangle.
    /// </summary>
    public int getSign(int n)
    {
        int a = ((n > 0) ? 1 : ((n < 0) ? -1 : 0));
        return a;
    }

    /// <summary>
    /// Counts the set bits in the low 8 bits of a and ignores higher bits, so 0x1FF gives 8.
    /// </summary>
    public int countBitByte(int a)
    {
        int b = 0;
        if ((a & 1) == 1)
        {
            b++;
        }
        if ((a & 2) == 2)
        {
            b++;
        }
        if ((a & 4) == 4)
        {
            b++;
        }
        if ((a & 8) == 8)
        {
            b++;
        }
        if ((a & 0x10) == 16)
        {
            b++;
        }
        if ((a & 0x20) == 32)
        {
            b++;
        }
        if ((a & 0x40) == 64)
        {
            b++;
        }
        if ((a & 0x80) == 128)
        {
            b++;
        }
        return b;
    }

    /// <summary>
    /// Hexadecimal digit count of |n|, capped at 8: 255 gives 2 and 256 gives 3.
    /// </summary>
    public int getKetaHex(long n)
    {
        if (n < 0L)
        {
            n = -n;
        }
        int a = ((n < 16L) ? 1 : ((n < 256L) ? 2 : ((n < 4096L) ? 3 : ((n < 65536L) ? 4 : ((n < 1048576L) ? 5 : ((n < 16777216L) ? 6 : ((n < 268435456L) ? 7 : 8)))))));

        return a;
    }

    /// <summary>
    /// Returns 2 to the n by repeated doubling; any n of 0 or below gives 1.
    /// </summary>
    public int pow_2(int n)
    {
        int a = 1;
        while (true)
        {
            n--;
            if (n < 0)
            {
                break;
            }
            a *= 2;
        }
        return a;
    }

    /// <summary>
    /// Fixed-point 2^(n/8) scaled by 256. Whole eighths of n come from pow_2, and the remainder c
    /// uses a fraction close to 2^(c/8); 239/169 is close to the square root of 2. Example n 12: b
    /// = 2*256 = 512 and c is 4, so 512*239/169 = 724, against 256*2^1.5 = 724.08. Land values and
    /// train prices grow through this, doubling every 8 steps.
    /// </summary>
    public int pow_2_8(int n)
    {
        int a;
        int b = pow_2(n / 8) * 256;
        int c = n % 8;
        if (c == 1)
        {
            a = b * 253 / 232;
        }
        else if (c == 2)
        {
            a = b * 44 / 37;
        }
        else if (c == 3)
        {
            a = b * 83 / 64;
        }
        else if (c == 4)
        {
            a = b * 239 / 169;
        }
        else if (c == 5)
        {
            a = b * 128 / 83;
        }
        else if (c == 6)
        {
            a = b * 37 / 22;
        }
        else if (c == 7)
        {
            a = b * 255 / 139;
        }
        else
        {
            a = b;
        }
        return a;
    }

    /// <summary>
    /// Sets bit ib of a packed byte array to d, where d is 0 or 1. The bit is in byte ib/8 at
    /// position ib%8, least significant first. The bit is cleared before d is ORed in, so writing 0
    /// works. Example: ib 10 touches asb[1] with mask 4.
    /// </summary>
    public void setABit(sbyte[] asb, int ib, int d)
    {
        int a = ib / 8, b = 1 << ib % 8;
        asb[a] = (sbyte)(asb[a] & 255 - b);
        asb[a] = (sbyte)(asb[a] | b * d);
    }

    /// <summary>
    /// Copies the bytes of s into a starting at off and zero-fills after them. It stops after len
    /// bytes or when the counter b reaches a.Length.
    /// </summary>
    public void setSByteA(sbyte[] a, int off, int len, J_String s)
    {
        int b;
        sbyte[] c = s.getBytes();

        for (b = 0; b < a.Length && len > 0; b++)
        {
            if (b < c.Length)
            {
                a[b + off] = c[b];
            }
            else
            {
                a[b + off] = 0;
            }
            len--;
        }
    }

    /// <summary>
    /// Copies s into a from index 0 and zero-pads the rest; the 65535 limit leaves a.Length as the
    /// real bound.
    /// </summary>
    public void setSByteA(sbyte[] a, J_String s)
    {
        J_String b = new(s);
        setSByteA(a, 0, 65535, b);
    }

    /// <summary>
    /// Unpacks n bytes of asb, starting at byte i, into n*8 separate 0/1 values, lowest bit of each
    /// byte first. putPointDia uses it to turn an 18-byte packed diagram into 144 slots.
    /// </summary>
    public sbyte[] toASBFromABit(sbyte[] asb, int i, int n)
    {
        int a;
        sbyte[] b = new sbyte[n * 8];
        for (a = 0; a < n; a++)
        {
            toASBFromBit(b, a * 8, asb[a + i]);
        }
        return b;
    }

    public void toASBFromBit(sbyte[] asb, int i, int bt)
    {
        int a;
        for (a = 0; a < 8; a++)
        {
            asb[i + a] = (sbyte)toBitFromByte(bt, a);
        }
    }

    /// <summary>
    /// Masks bit i and divides by the mask, giving 0 or 1 even for bit 7 of a sign-extended byte.
    /// </summary>
    public int toBitFromByte(int bt, int i)
    {
        int a = 1 << i;
        int b = (bt & a) / a;
        return b;
    }

    /// <summary>
    /// Builds a J_String from a zero-terminated buffer, stopping at the first zero.
    /// </summary>
    public J_String toString(sbyte[] a)
    {
        J_String b = new(a, 0, m_strlen(a));
        return b;
    }

    /// <summary>
    /// Allocates the save arrays at their fixed sizes, plus three 65536-entry map layers with one
    /// entry per cell of the 256×256 map. Every entity table is emptied. setSaveAry later replaces
    /// these arrays with loaded ones.
    /// </summary>
    public MainCanvas()
    {
        TUWnd2.init();
        m_sba = new sbyte[15];
        m_swa = new short[7];
        m_sdwa = new int[15];
        m_la = new long[5];
        m_sbaMapTyp = new sbyte[65536];
        m_sdwaMapIdx = new int[65536];
        m_sbaMapVal = new sbyte[65536];
        RndMap = new short[64];
        m_sbaSelectRegion = new sbyte[65536];
        Station.resize(0);
        StBuild.resize(0);
        Form.resize(0);
        Train.resize(0);
        Rail.resize(0);
        Building.resize(0);
        Bunki.init(256);
        BuyTrainClr = new int[28];
        LoginID = new sbyte[15];
        LoginPass = new sbyte[15];
        Plugin = new sbyte[3];
    }

    /// <summary>
    /// Builds a request header from the stored login ID and password, each cut at its first zero
    /// byte.
    /// </summary>
    public unsafe void getPostHed(ref J_String a, sbyte* apl, sbyte* cmd, J_String prm)
    {
        TUFile.getPostHed(ref a, toString(LoginID), toString(LoginPass), new J_String(apl), new J_String(cmd), prm);
    }

    /// <summary>
    /// Reserves a branch point at rail position y,x with direction d, and returns -1 when Bunki has
    /// no free index. In plan mode (s 0) it only reports the index that would be used and changes
    /// nothing. Otherwise the rail is split at the point before the branch is added.
    /// </summary>
    public int addPoint(int y, int x, int d, int s)
    {
        int a;
        int b = Bunki.addIndex();
        if (b == -1)
        {
            return -1;
        }
        if (s == 0)
        {
            return b;
        }
        Rail.division(y, x);
        a = Bunki.add(y, x, d);
        return a;
    }

    /// <summary>
    /// Unloads train n at station st. The train's 16 passenger slots live at n*16..n*16+15. Each
    /// slot holds two group counts and, in Station.m_aSS, the origin station. The first empty slot
    /// ends the list. A slot emptied here is removed by moving the later slots down one place and
    /// zeroing the last one.
    /// </summary>
    public void trainGetOff(int n, int st)
    {
        int a, b;
        int c;
        for (c = 0; c < 16; c++)
        {
            b = n * 16 + c;
            int d, f, g, h, i, l;
            int m = Train.m_aPaH[b];
            l = Train.m_aPaO[b];
            if (m + l == 0)
            {
                break;
            }
            a = Station.m_aSS[b];
            int s = distance(a, st);
            // Passengers back at their origin station are taken off that station's waiting totals,
            // clamped at 0, and the whole slot is dropped.
            if (st == a)
            {
                Station.m_PDH[a] -= m;
                if (0 > Station.m_PDH[a])
                {
                    Station.m_PDH[a] = 0;
                }
                Station.m_PDO[a] -= l;
                if (0 > Station.m_PDO[a])
                {
                    Station.m_PDO[a] = 0;
                }
            }
            else
            {
                // Trips shorter than 6 cells let nobody off, and the slot stays.
                if (s < 6)
                {
                    continue;
                }
                // g people of group 0 and f of group 1 find room in buildings near st. The station
                // totals are credited crosswise between the two groups for the two ends of the
                // trip.
                g = trainGetOff_main(st, 0, m);
                f = trainGetOff_main(st, 1, l);
                Train.m_aPaH[b] -= (short)g;
                Train.m_aPaO[b] -= (short)f;
                Station.m_PTM[a] += g + f;
                Station.m_PTM[st] += g + f;
                Station.m_PDH[a] += g;
                Station.m_PDH[st] += f;
                Station.m_PDO[a] += f;
                Station.m_PDO[st] += g;
                // The fare is distance times riders over 5. Example: distance 10, g 3 and f 2 give
                // 10 into the fund and 3,000,000 into each income counter of the train.
                i = s * (g + f) / 5;
                addFund(i);
                Train.m_IncomeD[n] += i * 300000;
                Train.m_IncomeM[n] += i * 300000;
                Train.m_IncomeY[n] += i * 300000;
                if (Train.m_aPaH[b] + Train.m_aPaO[b] > 0)
                {
                    continue;
                }
            }
            for (h = c; h < 15; h++)
            {
                d = n * 16 + h;
                Station.m_aSS[d] = Station.m_aSS[d + 1];
                Train.m_aPaO[d] = Train.m_aPaO[d + 1];
                Train.m_aPaH[d] = Train.m_aPaH[d + 1];
            }

            Train.m_aPaO[n * 16 + 15] = 0;
            Train.m_aPaH[n * 16 + 15] = 0;
            c--; // Counteract the for-loop increment so that it stays the same
        }
    }

    /// <summary>
    /// Finds room for up to p people of group t around station s, walking rings of growing
    /// Manhattan radius b from 1 to 15. For each row offset c, the column offset |d| = b - |c| is
    /// tried on both sides. Returns how many were placed, which is p minus what is left. It stops
    /// early once everyone is placed.
    /// </summary>
    public int trainGetOff_main(int s, int t, int p)
    {
        int a = p;
        int b, c, d, f, g;
        int h = Station.m_Y[s];
        g = Station.m_X[s];
        for (b = 1; b < 16; b++)
        {
            for (c = -b; c <= b; c++)
            {
                if (a == 0)
                {
                    f = p - a;
                    return f;
                }
                // Example b 1: cells (y-1,x), (y,x-1), (y,x+1) and (y+1,x). d is 0 only at the top
                // and bottom of the ring, where the mirror cell would repeat.
                d = abs(c) - b;
                a -= trainGetOff_main_main(h + c, g + d, b, t, a);
                if (d != 0 && a > 0)
                {
                    a -= trainGetOff_main_main(h + c, g - d, b, t, a);
                }
            }
        }
        f = p - a;
        return f;
    }

    /// <summary>
    /// Types 5, 6 and 7 are the road types that getRoadExtends creates.
    /// </summary>
    public byte isMapRoad(int t)
    {
        byte a = ((t is 5 or 6 or 7) ? (byte)1 : (byte)0);
        return a;
    }

    /// <summary>
    /// Returns how many of pe people one cell takes. Types 9..20 are class 0 buildings and 21..32
    /// are class 1, each with level d. Non-buildings take 1 person if they are road and 0
    /// otherwise. Room is (100 - current load) * 2^d, shrunk with ring distance l and a random
    /// divisor of 128..159. It is capped at pe and cut to a sixteenth when the building class
    /// equals pt.
    /// </summary>
    public int trainGetOff_main_main(int y, int x, int l, int pt, int pe)
    {
        int a;
        int b = getMapTyp(y, x);
        int c;
        int d = 0;
        int f = -1;
        if (b is >= 9 and <= 20)
        {
            f = 0;
            d = b - 9;
        }
        if (b is >= 21 and <= 32)
        {
            f = 1;
            d = b - 21;
        }
        if (f == -1)
        {
            c = isMapRoad(b) != 0 ? 1 : 0; return c;
        }
        a = ((100 - getBuildingIn(y, x)) * pow_2(d));
        a = a * (16 - l) / (RND_get(32) + 128);
        if (a > pe)
        {
            a = pe;
        }
        if (f == pt)
        {
            a /= 16;
        }
        if (a <= 0)
        {
            return 0;
        }
        // The building's load grows by a*8/2^d + 1. Example with load 20, level 2, ring 3 and
        // divisor 130: 320*13/130 = 32 people, and the load rises by 65.
        addBuildingIn(y, x, a * 8 / pow_2(d) + 1);
        return a;
    }

    /// <summary>
    /// Advances the clock m_la[0] and every placed train by at most ms, in steps from
    /// Train.researchNextCount that never cross a 10,000 ms boundary. It stops after the first step
    /// in which some train has an event, or at a boundary. Returns an array: entry 0 is the ms
    /// used, and the later entries are the indexes of the trains with events.
    /// </summary>
    public int[] advanceTrain_nextCount(int ms)
    {
        int a, b, c, d;
        int[] f;
        c = 0;
        f = new int[Train.size() + 1];
        int g, h, i;
        int[] l;
        while (ms > 0)
        {
            // b is the time left to the next multiple of 10,000 ms; example: clock 123,400 gives
            // 6,600.
            b = 10000 - (int)(m_la[0] % 10000L);
            int p;
            if (b < ms)
            {
                p = b;
            }
            else
            {
                p = ms;
            }
            b = Train.researchNextCount(p);
            ms -= b;
            m_la[0] += b;
            f[0] += b;
            for (a = 0; a < Train.size(); a++)
            {
                if (Train.isArrange(a) == 0)
                {
                    continue;
                }
                int m;
                g = Train.m_SP[a];
                // A negative speed is a stop countdown. When adding the step brings it to exactly
                // 0, the train leaves, passengers board and its index is reported.
                if (g < 0)
                {
                    Train.m_SP[a] += b;
                    if (Train.m_SP[a] == 0)
                    {
                        Train.leave(a, getDiaRecordTime());
                        takeTrain(a);
                        c++;
                        f[c] = a;
                    }
                    continue;
                }
                h = 0;
                // Below top speed, the train speeds up by its acceleration times the step, capped
                // at top speed, and its running cost triples while it does.
                m = Train.getMaxSP_um(a) - g;
                d = Train.getMaxSP_km(a) / 10;
                if (m > 0)
                {
                    h = Train.getAcceleration(a);
                    d = d * 3;
                    if (Train.getMaxSP_um(a) < g + h * b)
                    {
                        i = Train.getMaxSP_um(a);
                    }
                    else
                    {
                        i = g + h * b;
                    }
                    Train.m_SP[a] = i;
                }
                // The distance is g*b + h*b²/2: the speed at the start of the step plus the gain
                // from accelerating.
                if (Train.advance(a, (long)g * b + (long)h * b * b / 2L) != 0)
                {
                    c++;
                    f[c] = a;
                }
                // Running cost is the top speed in km over 10, per ms: 120 km gives 12 per ms, or
                // 36 while accelerating. It builds up m_la[2] and is taken from the train's income
                // counters, not from the fund.
                m_la[2] += (d * b);
                Train.m_IncomeD[a] -= (d * b);
                Train.m_IncomeM[a] -= (d * b);
                Train.m_IncomeY[a] -= (d * b);
            }
            if (c > 0 || m_la[0] % 10000L == 0L)
            {
                break;
            }
        }
        l = TUJLib.arrayresize(f, c + 1);
        return l;
    }

    /// <summary>
    /// Time needed at speed s for one step of direction v. Odd v use 814587 and even v use 576000,
    /// a ratio of about 1.414. Example s 1000: 814 or 576.
    /// </summary>
    public int advanceTrain_timeRequired(int v, int s)
    {
        int a;
        if ((v & 1) == 1)
        {
            a = 814587 / s;
        }
        else
        {
            a = 576000 / s;
        }
        return a;
    }

    /// <summary>
    /// Buys the selected rectangle. selectRegion with s 0 turns each buyable cell into type 0 and
    /// totals its price in m_sqwCost, which moves from the fund to assets.
    /// </summary>
    public void buyTochi()
    {
        selectRegion(m_iFY, m_iFX, m_swa[1], m_swa[2], 0);
        m_la[3] += m_sqwCost;
        addFund(-m_sqwCost);
    }

    /// <summary>
    /// Sells the owned (type 0) cells in the rectangle back to type 1. Assets drop by their land
    /// value and the fund gets 95%, so 10,000 of land returns 9,500.
    /// </summary>
    public void sellTochi()
    {
        selectRegion(m_iFY, m_iFX, m_swa[1], m_swa[2], -3);
        m_la[3] -= m_sqwCost;
        addFund(m_sqwCost * 95L / 100L);
    }

    /// <summary>
    /// Buys a train of type m_iBuyTrain into the first free slot. Returns 0 when funds plus assets
    /// are below the price, or when every slot up to the limit is taken. The limit is 1000 because
    /// isPlugin returns 1. A slot is free when it lies past Train.size() or its m_aRN[a*2] is -2,
    /// the mark sellTrain leaves.
    /// </summary>
    public byte buyTrain()
    {
        int a;
        byte b;
        int c = getCostTrain(m_iBuyTrain);
        if (m_la[1] + m_la[3] < c)
        {
            return 0;
        }
        int f = m_iTrainC + m_iTrainS;
        int d = ((isPlugin(2) != 0) ? 1000 : 50);
        for (a = 0; a < d && Train.size() > a && Train.m_aRN[a * 2] != -2; a++)
        {
        }
        if (a == d)
        {
            return 0;
        }
        // 80% of the price is booked as an asset, while the full price leaves the fund.
        m_la[3] += c * 8 / 10;
        addFund(-c);
        if (Train.size() <= a)
        {
            Train.resize(a + 1);
        }
        // The new train takes list row m_iTrainC + m_iTrainS as its number, and its passenger
        // slots and speed start empty.
        Train.m_n[a] = (short)f;
        Train.m_aRN[a * 2] = -1;
        Train.m_Typ[a] = (sbyte)m_iBuyTrain;
        Train.m_Clr[a] = BuyTrainClr[m_iBuyTrain];
        Train.m_IncomeD[a] = 0L;
        Train.m_IncomeM[a] = 0L;
        Train.m_IncomeY[a] = 0L;
        Train.m_SP[a] = 0;
        Train.m_NF[a] = -1;
        System.Array.Clear(Train.m_aPaH, a * 16, 16);
        System.Array.Clear(Train.m_aPaO, a * 16, 16);
        System.Array.Clear(Station.m_aSS, a * 16, 16);
        b = 1;
        return b;
    }

    /// <summary>
    /// The price doubles every 2 types, with pow_2_8(4n) scaled to thousands. Example n 0:
    /// 256*20000/256000 = 20, so 20,000; n 2: 512 gives 40,000.
    /// </summary>
    public int getCostTrain(int n)
    {
        int a = (int)(pow_2_8(n * 4) * 20000L / 256000L * 1000L);
        return a;
    }

    /// <summary>
    /// Assets lose the 80% booked at purchase and the fund gets 70% back. m_aRN[n*2] = -2 frees the
    /// slot for buyTrain.
    /// </summary>
    public void sellTrain(int n)
    {
        int a = getCostTrain(Train.m_Typ[n]);
        m_la[3] -= a * 8 / 10;
        addFund(a * 7 / 10);
        Train.m_aRN[n * 2] = -2;
    }

    /// <summary>
    /// Any arrow key press moves m_iArrow to the next angle that Rail.getAllAngle16 offers at the
    /// cursor cell, wrapping to the first. Returns 1 for key 4, -1 for key 5, else 0.
    /// </summary>
    public int checkArrowKey()
    {
        int[] a;
        int b;
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1 || m_sbaKey[2] == 1 || m_sbaKey[3] == 1)
        {
            a = Rail.getAllAngle16(m_swa[1], m_swa[2]);
            int c = TUJLib.searchIndex(a, m_iArrow);
            c++;

            if (c == a.Length)
            {
                c = 0;
            }
            m_iArrow = a[c];
            repaint();
        }

        if (m_sbaKey[4] == 1)
        {
            b = 1;
        }
        else if (m_sbaKey[5] == 1)
        {
            b = -1;
        }
        else
        {
            b = 0;
        }

        return b;
    }

    /// <summary>
    /// Moves the cell cursor, m_swa[1] for y and m_swa[2] for x, from keys and mouse. Returns 1 to
    /// confirm, -1 to cancel, or 0. In 2D, each press or repeat moves one cell within 0..255 and
    /// scrolls the view centre (m_swa[5], m_swa[6]) one cell when the cursor nears an edge. In 3D,
    /// held keys move the fine position in m_sdwa[12] and m_sdwa[13], and the cell is derived from
    /// it.
    /// </summary>
    public int checkCursorKeyM(int ms)
    {
        int a, b, c, d;
        if (m_sba[6] == 0)
        {
            // Key 0 raises y. getCursorY measures from the bottom, so nearing the top (height
            // minus a text row and a cell) scrolls the view up a cell.
            if ((m_sbaKey[0] & 1) == 1)
            {
                if (m_swa[1] + 1 < 256)
                {
                    m_swa[1] = (short)(m_swa[1] + 1);
                    if (getCursorY(m_swa[1]) >= getHeight() - getFontSize() - m_iBlockSize)
                    {
                        m_swa[5] = (short)(m_swa[5] + 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                if (m_swa[1] > 0)
                {
                    m_swa[1] = (short)(m_swa[1] - 1);
                    // The bottom margin leaves room for the fund window: (m_sba[4] & 3) bands of
                    // two text rows, plus one text row.
                    b = ((m_sba[4] & 3) * (getFontSize() * 2));
                    if (getCursorY(m_swa[1]) < b + getFontSize())
                    {
                        m_swa[5] = (short)(m_swa[5] - 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[2] & 1) == 1)
            {
                if (m_swa[2] > 0)
                {
                    m_swa[2] = (short)(m_swa[2] - 1);
                    if (getCursorX(m_swa[2]) < m_iBlockSize)
                    {
                        m_swa[6] = (short)(m_swa[6] - 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[3] & 1) == 1)
            {
                if (m_swa[2] + 1 < 256)
                {
                    m_swa[2] = (short)(m_swa[2] + 1);
                    if (getCursorX(m_swa[2]) > getWidth() - m_iBlockSize * 2)
                    {
                        m_swa[6] = (short)(m_swa[6] + 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if (m_bMouseMove != 0)
            {
                m_bMouseMove = 0;
                // Mouse y is counted from the top, so it is flipped before it becomes a cell.
                m_swa[1] = (short)getMYfromSY(getHeight() - m_iMouseY - 1);
                m_swa[2] = (short)getMXfromSX(m_iMouseX);
                repaint();
            }
        }
        else
        {
            if (m_sbaKey[0] > 0)
            {
                // In 3D each key moves both fine axes at once, by m_swa[0]*ms on one and twice
                // that on the other. Example m_swa[0] 3 and ms 16: key 0 adds 96 to m_sdwa[12] and
                // takes 48 from m_sdwa[13].
                m_sdwa[12] += m_swa[0] * ms * 2;
                m_sdwa[13] -= m_swa[0] * ms;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[1] > 0)
            {
                m_sdwa[12] -= m_swa[0] * ms * 2;
                m_sdwa[13] += m_swa[0] * ms;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[2] > 0)
            {
                m_sdwa[12] -= m_swa[0] * ms;
                m_sdwa[13] -= m_swa[0] * ms * 2;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[3] > 0)
            {
                m_sdwa[12] += m_swa[0] * ms;
                m_sdwa[13] += m_swa[0] * ms * 2;
                m_iMsgWait = 0;
                repaint();
            }
            // The fine position is clamped to 0..511999. 2000 units make a cell, so 511999 is the
            // last unit of cell 255.
            if (0 > m_sdwa[12])
            {
                m_sdwa[12] = 0;
            }
            if (0 > m_sdwa[13])
            {
                m_sdwa[13] = 0;
            }
            if (511999 < m_sdwa[12])
            {
                m_sdwa[12] = 511999;
            }
            if (511999 < m_sdwa[13])
            {
                m_sdwa[13] = 511999;
            }
            m_swa[1] = (short)(m_sdwa[12] / 20 / 100);
            m_swa[2] = (short)(m_sdwa[13] / 20 / 100);
        }
        // While the left button drags on the map, the view centre follows the mouse from where it
        // was at the press, 100 rail units per m_iBlockSize pixels. Example: block 20 and the
        // mouse 40 px lower give view y +200, two cells.
        if (m_iMouseL > 1 && m_bCursorMap != 0)
        {
            d = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 100 / m_iBlockSize;
            c = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 100 / m_iBlockSize;
            if (m_swa[5] != d || m_swa[6] != c)
            {
                m_swa[5] = (short)d;
                m_swa[6] = (short)c;
                repaint();
            }
        }
        // Key 4 or a left click confirms, and key 5 or a right click cancels; with neither,
        // function keys are checked.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_iMsgWait = 0;
            a = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            m_iMsgWait = 0;
            a = -1;
        }
        else
        {
            checkFunctionKey();
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// Moves the rail cursor m_swa[3], m_swa[4] in half-cell steps of 50 rail units, staying below
    /// 25600. The cell cursor is set from it by dividing by 100. Returns like checkCursorKeyM.
    /// </summary>
    public int checkCursorKeyR(int ms)
    {
        int a, b, c, d, f, g, h;
        if (m_sba[6] == 0)
        {
            if ((m_sbaKey[0] & 1) == 1)
            {
                if (m_swa[3] + 50 < 25600)
                {
                    m_swa[3] = (short)(m_swa[3] + 50);
                    // A step that leaves both coordinates off a multiple of 100 is doubled, so at
                    // least one coordinate always sits on a cell line. Example: y 100, x 150 and
                    // key 0 give y 150, which fails the test, so y becomes 200.
                    if (m_swa[3] % 100 != 0 && m_swa[4] % 100 != 0)
                    {
                        m_swa[3] = (short)(m_swa[3] + 50);
                    }
                    if (getSYfromRY(m_swa[3]) >= getHeight() - getFontSize() - m_iBlockSize)
                    {
                        m_swa[5] = (short)(m_swa[5] + 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[1] & 1) == 1)
            {
                if (m_swa[3] > 0)
                {
                    m_swa[3] = (short)(m_swa[3] - 50);
                    if (m_swa[3] % 100 != 0 && m_swa[4] % 100 != 0)
                    {
                        m_swa[3] = (short)(m_swa[3] - 50);
                    }
                    f = (m_sba[4] & 3) * (getFontSize() * 2);
                    if (getSYfromRY(m_swa[3]) < f + getFontSize())
                    {
                        m_swa[5] = (short)(m_swa[5] - 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[2] & 1) == 1)
            {
                if (m_swa[4] > 0)
                {
                    m_swa[4] = (short)(m_swa[4] - 50);
                    if (m_swa[3] % 100 != 0 && m_swa[4] % 100 != 0)
                    {
                        m_swa[4] = (short)(m_swa[4] - 50);
                    }
                    if (getSXfromRX(m_swa[4]) < m_iBlockSize)
                    {
                        m_swa[6] = (short)(m_swa[6] - 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if ((m_sbaKey[3] & 1) == 1)
            {
                if (m_swa[4] + 50 < 25600)
                {
                    m_swa[4] = (short)(m_swa[4] + 50);
                    if (m_swa[3] % 100 != 0 && m_swa[4] % 100 != 0)
                    {
                        m_swa[4] = (short)(m_swa[4] + 50);
                    }
                    if (getSXfromRX(m_swa[4]) > getWidth() - m_iBlockSize * 2)
                    {
                        m_swa[6] = (short)(m_swa[6] + 100);
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }
            if (m_bMouseMove != 0)
            {
                m_bMouseMove = 0;
                c = getRYfromSY(getHeight() - m_iMouseY - 1);
                b = getRXfromSX(m_iMouseX);
                a = 50;
                // The mouse position is snapped down to the 50 grid and accepted only when a
                // coordinate lies on a cell line.
                c = (c / a) * a;
                b = (b / a) * a;
                if (c % 100 == 0 || b % 100 == 0)
                {
                    m_swa[3] = (short)c;
                    m_swa[4] = (short)b;
                    repaint();
                }
            }
        }
        else
        {
            if (m_sbaKey[0] > 0)
            {
                m_sdwa[12] += m_swa[0] * ms * 2;
                m_sdwa[13] -= m_swa[0] * ms;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[1] > 0)
            {
                m_sdwa[12] -= m_swa[0] * ms * 2;
                m_sdwa[13] += m_swa[0] * ms;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[2] > 0)
            {
                m_sdwa[12] -= m_swa[0] * ms;
                m_sdwa[13] -= m_swa[0] * ms * 2;
                m_iMsgWait = 0;
                repaint();
            }
            if (m_sbaKey[3] > 0)
            {
                m_sdwa[12] += m_swa[0] * ms;
                m_sdwa[13] += m_swa[0] * ms * 2;
                m_iMsgWait = 0;
                repaint();
            }
            if (0 > m_sdwa[12])
            {
                m_sdwa[12] = 0;
            }
            if (0 > m_sdwa[13])
            {
                m_sdwa[13] = 0;
            }
            if (511999 < m_sdwa[12])
            {
                m_sdwa[12] = 511999;
            }
            if (511999 < m_sdwa[13])
            {
                m_sdwa[13] = 511999;
            }
            // In 3D the rail cursor snaps to whole cells.
            m_swa[3] = (short)(m_sdwa[12] / 20 / 100 * 100);
            m_swa[4] = (short)(m_sdwa[13] / 20 / 100 * 100);
        }
        m_swa[1] = (short)(m_swa[3] / 100);
        m_swa[2] = (short)(m_swa[4] / 100);
        if (m_iMouseL > 1 && m_bCursorMap != 0)
        {
            h = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 100 / m_iBlockSize;
            g = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 100 / m_iBlockSize;
            if (m_swa[5] != h || m_swa[6] != g)
            {
                m_swa[5] = (short)h;
                m_swa[6] = (short)g;
                repaint();
            }
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_iMsgWait = 0;
            d = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            m_iMsgWait = 0;
            d = -1;
        }
        else
        {
            checkFunctionKey();
            d = 0;
        }
        return d;
    }

    /// <summary>
    /// Moves the highlighted row of the train list over 50 entries. m_iTrainC is the visible row
    /// and m_iTrainS the scroll offset. Leaving the top row scrolls up. Moving past the last text
    /// row scrolls down while offset plus row stays under 49. Returns 1, -1 or 0 for key 4, key 5
    /// or neither.
    /// </summary>
    public int checkTrainListKey()
    {
        int a;
        int b = 50;

        if ((m_sbaKey[0] & 1) == 1)
        {
            // The old row's highlight is swapped off before the move and swapped on at the new
            // row.
            TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
            int c = m_iTrainC;
            m_iTrainC--;
            if (c == 0)
            {
                m_iTrainC = 0;
                if (m_iTrainS > 0)
                {
                    m_iTrainS--;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
            repaint();
        }
        if ((m_sbaKey[1] & 1) == 1)
        {
            TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
            m_iTrainC++;
            if (TUWnd.getText(m_iWndTrainList, m_iTrainC) == -1)
            {
                m_iTrainC--;
                if (m_iTrainS + m_iTrainC < b - 1)
                {
                    m_iTrainS++;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
            repaint();
        }
        if ((m_sbaKey[2] & 1) == 1)
        {
            repaint();
        }
        if ((m_sbaKey[3] & 1) == 1)
        {
            repaint();
        }
        if (m_sbaKey[4] == 1)
        {
            a = 1;
        }
        else if (m_sbaKey[5] == 1)
        {
            a = -1;
        }
        else
        {
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// Moves the diagram cursor m_iDiaPos over the 144 ten-minute slots of a day, in steps of
    /// m_iDiaPS. With a step of 1, going below 0 wraps to 143. With a larger step, a move below
    /// m_iDiaPF or to m_iDiaPF+144 and beyond is undone. Up, down and confirm go through
    /// checkWndKey.
    /// </summary>
    public int checkDiaKey(int iWnd)
    {
        if ((m_sbaKey[2] & 1) == 1)
        {
            m_iDiaPos -= m_iDiaPS;
            if (m_iDiaPS > 1 && m_iDiaPos < m_iDiaPF)
            {
                m_iDiaPos += m_iDiaPS;
            }
            if (m_iDiaPS == 1 && m_iDiaPos < 0)
            {
                m_iDiaPos = 143;
            }
            repaint();
        }
        if ((m_sbaKey[3] & 1) == 1)
        {
            m_iDiaPos += m_iDiaPS;
            // When m_iDiaPF is -1, running past 143 wraps to 0.
            if (m_iDiaPF == -1 && m_iDiaPos == 144)
            {
                m_iDiaPos = 0;
            }
            if (m_iDiaPS > 1 && m_iDiaPF != -1 && m_iDiaPF <= m_iDiaPos - 144)
            {
                m_iDiaPos -= m_iDiaPS;
            }
            if (m_iDiaPF + 144 < m_iDiaPos)
            {
                m_iDiaPos -= m_iDiaPS;
            }

            repaint();
        }
        int a = checkWndKey(iWnd);
        return a;
    }

    /// <summary>
    /// A left click counts only after release (m_iMouseL -1), when it has not been used yet
    /// (m_bMouseClick 0), and when the mouse is where it was pressed; a drag is not a click.
    /// </summary>
    public byte isMouseClickL()
    {
        byte a;
        if (m_iMouseL == -1 && m_bMouseClick == 0 && m_iMouseLY == m_iMouseY && m_iMouseLX == m_iMouseX)
        {
            a = 1;
        }
        else
        {
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// Moves the selection of window iWnd by keys, mouse hover and every pending wheel notch.
    /// Returns position+1 on confirm, -(position+1) on cancel, or 0, so position 0 still gives a
    /// nonzero answer. A confirming click sets m_bMouseClick so the same click is not used twice.
    /// </summary>
    public int checkWndKey(int iWnd)
    {
        if (m_sbaKey[1] == 1)
        {
            TUWnd2.cmdDown(iWnd);
            repaint();
        }
        if (m_sbaKey[0] == 1)
        {
            TUWnd2.cmdUp(iWnd);
            repaint();
        }
        if (m_bMouseMove != 0)
        {
            m_bMouseMove = 0;
            if (TUWnd2.cmdSet(iWnd, m_iMouseY, m_iMouseX) != 0)
            {
                repaint();
            }
        }
        while (m_iMouseWheel > 0)
        {
            m_iMouseWheel--;
            TUWnd2.cmdUp(iWnd);
            repaint();
        }
        while (m_iMouseWheel < 0)
        {
            m_iMouseWheel++;
            TUWnd2.cmdDown(iWnd);
            repaint();
        }
        int a;
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_bMouseClick = 1;
            a = TUWnd2.m_ia2Pos[iWnd] + 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            a = -TUWnd2.m_ia2Pos[iWnd] - 1;
        }
        else
        {
            a = 0;
        }

        return a;
    }

    /// <summary>
    /// Runs the yes/no dialog and, when iWnd is nonzero, the rows of iWnd above it. m_iYesNoY is
    /// the focus: 0 on the buttons, -1 or -2 on a row shown by text index m_iYesNoY+2. In train
    /// purchase, row -2 picks the train type 0..24, row -1 picks the colour channel 0..3, and
    /// up/down on a nonzero channel changes that byte of the colour. Returns position+1 on confirm,
    /// its negative on cancel, else 0.
    /// </summary>
    public int checkYesNoKey(int iWnd, int bSub)
    {
        int a;
        // && binds tighter than ||, so up counts only with iWnd nonzero while down always counts.
        if (iWnd != 0 && (m_sbaKey[0] & 1) == 1 || (m_sbaKey[1] & 1) == 1)
        {
            if (m_bBuyTrain != 0 && m_iBuyTrainClr != 0)
            {
                // Channel 1..3 selects byte 2..0, kept within 0..255. Example: colour 0x102030 on
                // channel 1 has byte 2 at 16, and up adds 65536, giving 0x112030.
                int b = 3 - m_iBuyTrainClr;
                int c = getByteFromInt(BuyTrainClr[m_iBuyTrain], b);
                if ((m_sbaKey[0] & 1) == 1)
                {
                    if (c < 255)
                    {
                        BuyTrainClr[m_iBuyTrain] += 1 << b * 8;
                    }
                }
                else if (c > 0)
                {
                    BuyTrainClr[m_iBuyTrain] -= 1 << b * 8;
                }
            }
            else
            {
                // Leaving the buttons removes their highlight and recolours the unselected button;
                // returning to row 0 restores both.
                if (m_iYesNoY == 0)
                {
                    TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
                    TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 6710886);
                }
                else
                {
                    TUWnd.swapTextColor(iWnd, m_iYesNoY + 2);
                }
                if ((m_sbaKey[0] & 1) == 1)
                {
                    if (m_iYesNoY > -2)
                    {
                        m_iYesNoY--;
                    }
                }
                else if (m_iYesNoY < 0)
                {
                    m_iYesNoY++;
                }
                if (m_iYesNoY == 0)
                {
                    TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
                    TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
                }
                else
                {
                    TUWnd.swapTextColor(iWnd, m_iYesNoY + 2);
                }
            }
            repaint();
        }
        if ((m_sbaKey[2] & 1) == 1 || (m_sbaKey[3] & 1) == 1)
        {
            // Left or right on the buttons toggles between positions 0 and 1.
            if (m_iYesNoY == 0)
            {
                TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
                TUWnd2.m_ia2Pos[m_iWndYesNo] = 1 - TUWnd2.m_ia2Pos[m_iWndYesNo];
                TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
            }
            else if (m_iYesNoY == -1)
            {
                if (m_bBuyTrain != 0)
                {
                    if ((m_sbaKey[2] & 1) == 1)
                    {
                        if (m_iBuyTrainClr > 0)
                        {
                            m_iBuyTrainClr--;
                        }
                    }
                    else if (m_iBuyTrainClr < 3)
                    {
                        m_iBuyTrainClr++;
                    }
                }
            }
            else if (m_bBuyTrain != 0)
            {
                if ((m_sbaKey[2] & 1) == 1)
                {
                    if (m_iBuyTrain > 0)
                    {
                        m_iBuyTrain--;
                    }
                }
                else if (m_iBuyTrain < 24)
                {
                    m_iBuyTrain++;
                }
            }
            repaint();
        }
        if (m_bMouseMove != 0)
        {
            m_bMouseMove = 0;
            if (iWnd != 0 && TUWnd2.cmdSet(iWnd, m_iMouseY, m_iMouseX) != 0)
            {
                repaint();
            }
            if (TUWnd2.cmdSet(m_iWndYesNo, m_iMouseY, m_iMouseX) != 0)
            {
                repaint();
            }
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_iBuyTrainClr = 0;
            // Confirming on a row with bSub 0 returns position+1 and keeps the dialog open. With
            // bSub set, position 1 returns 0. Position 0 moves focus back to the buttons, then
            // closes the dialog and returns 1.
            if (m_iYesNoY == 0)
            {
                TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
            }
            else
            {
                if (bSub == 0)
                {
                    a = TUWnd2.m_ia2Pos[m_iWndYesNo] + 1;
                    return a;
                }
                else
                {
                    if (TUWnd2.m_ia2Pos[m_iWndYesNo] != 0)
                    {
                        a = 0;
                        return a;
                    }
                    else
                    {
                        TUWnd.swapTextColor(iWnd, m_iYesNoY + 2);
                        TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
                        m_iYesNoY = 0;
                    }
                }
            }
            m_bYesNo = 0;
            a = TUWnd2.m_ia2Pos[m_iWndYesNo] + 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            // Cancel also leaves train purchase mode; with bSub set, the focus returns to the
            // buttons.
            if (m_iYesNoY == 0)
            {
                TUWnd.swapTextColor(m_iWndYesNo, TUWnd2.m_ia2Pos[m_iWndYesNo]);
            }
            else
            {
                TUWnd.swapTextColor(iWnd, m_iYesNoY + 2);
                TUWnd.setTextFC(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo], 16777215);
                if (bSub != 0)
                {
                    m_iYesNoY = 0;
                }
            }
            m_bBuyTrain = 0;
            m_bYesNo = 0;
            a = -TUWnd2.m_ia2Pos[m_iWndYesNo] - 1;
        }
        else
        {
            a = 0;
        }
        return a;
    }

    /// <summary>
    /// Builds track from the rail start toward the rail cursor, pays the m_sqwCost that extendRail
    /// totalled, and autosaves.
    /// </summary>
    public void constructRail()
    {
        extendRail(TUJLib.getAngle360(m_swa[3] - m_iFY, m_swa[4] - m_iFX), 1);
        addFund(-m_sqwCost);
        saveAuto();
    }

    /// <summary>
    /// Places a station building at the cursor cell. Returns its index, or -1 when
    /// Station.addStBuild refuses. Land not yet owned (any type but 0) is bought first at its land
    /// value. The station then books 12,000 as an asset and costs 15,000.
    /// </summary>
    public int constructStation()
    {
        int a;
        int b = m_swa[1];
        a = m_swa[2];
        int c = Station.addStBuild(b, a);
        if (c == -1)
        {
            return -1;
        }
        int d;
        if (getMapTyp(b, a) != 0)
        {
            d = getLandValue(b, a);
            m_la[3] += d;
            addFund(-d);
        }
        setMapTyp(b, a, 8, c);
        m_la[3] += 12000L;
        addFund(-15000L);
        return c;
    }

    /// <summary>
    /// Adds a platform at the cursor cell and stores its index in the map index layer, leaving the
    /// cell type as it was. It books 4,000 as an asset and costs 5,000. Returns the index or -1.
    /// </summary>
    public int constructForm()
    {
        int a = Rail.addForm(m_swa[1], m_swa[2]);
        if (a == -1)
        {
            return -1;
        }
        setMapIdx(m_swa[1], m_swa[2], a);
        m_la[3] += 4000L;
        addFund(-5000L);
        return a;
    }

    /// <summary>
    /// Generates a new map with RND_get. Every cell starts as type 2 with value 0, then type 3
    /// areas grow from seeds and buildings are placed in clusters and beside other buildings.
    /// Finally RndMap gets a shuffled order of 0..63 for develop. Rail is emptied here.
    /// </summary>
    public void createMap()
    {
        int a, b, c, d, f, g;
        short h;
        int i;
        for (int l = 0; l < 256; l++)
        {
            for (i = 0; i < 256; i++)
            {
                setMapTyp(l, i, 2);
                m_sbaMapVal[l * 256 + i] = 0;
            }
        }
        // Two seeds in the top-left 64×64 area start the first growth.
        setMapTyp(RND_get(64), RND_get(64), 3);
        setMapTyp(RND_get(64), RND_get(64), 3);
        short m;
        int n, p, r, s, t;
        int v = 0;
        // Each sweep turns type 2 cells next to type 3 into type 3 when RND_get(8) gives 0. The
        // count is tested only between full sweeps, so it can end above 500.
        while (v < 500)
        {
            for (d = 0; d < 256; d++)
            {
                for (c = 0; c < 256; c++)
                {
                    if (getMapTyp(d, c) != 2)
                    {
                        continue;
                    }
                    if (getMapTyp(d - 1, c) == 3 && RND_get(8) == 0 || (getMapTyp(d + 1, c) == 3 && RND_get(8) == 0 || (getMapTyp(d, c - 1) == 3 && RND_get(8) == 0 || getMapTyp(d, c + 1) == 3 && RND_get(8) == 0)))
                    {
                        setMapTyp(d, c, 3);
                        v++;
                    }
                }
            }
        }
        t = 0;
        int w, x, y;
        // 400 more type 3 cells are scattered over type 2 land, and then a second growth adds at
        // least 1000.
        while (t < 400)
        {
            y = RND_get(256);
            x = RND_get(256);
            if (getMapTyp(y, x) == 2)
            {
                setMapTyp(y, x, 3);
                t++;
            }
        }
        s = 0;
        while (s < 1000)
        {
            for (b = 0; b < 256; b++)
            {
                for (a = 0; a < 256; a++)
                {
                    if (getMapTyp(b, a) != 2)
                    {
                        continue;
                    }
                    if (getMapTyp(b - 1, a) == 3 && RND_get(8) == 0 || (getMapTyp(b + 1, a) == 3 && RND_get(8) == 0 || (getMapTyp(b, a - 1) == 3 && RND_get(8) == 0 || getMapTyp(b, a + 1) == 3 && RND_get(8) == 0)))
                    {
                        setMapTyp(b, a, 3);
                        s++;
                    }
                }
            }
        }
        r = 0;
        short bc;
        // Each try picks a centre in 6..211 and places up to 4 buildings on type 2 cells within
        // one cell of it. RND_get(5)/4 + 9 gives type 9 for 0..3 and type 10 for 4. r counts
        // buildings, so it can pass 128.
        while (r < 128)
        {
            int bx, by;
            by = RND_get(206) + 6;
            bx = RND_get(206) + 6;
            for (p = 0; p < 4; p++)
            {
                y = by + RND_get(3) - 1;
                x = bx + RND_get(3) - 1;
                if (getMapTyp(y, x) == 2)
                {
                    constructBuilding(y, x, RND_get(5) / 4 + 9);
                    r++;
                }
            }
        }
        n = 0;
        // 48 class 1 buildings go only on type 2 cells touching a building of type 9 or more. They
        // are type 21, or type 22 when RND_get(5) is 3 or 4.
        while (n < 48)
        {
            g = RND_get(202) + 8;
            f = RND_get(202) + 8;
            if (getMapTyp(g, f) != 2)
            {
                continue;
            }
            if (getMapTyp(g - 1, f) >= 9 || getMapTyp(g + 1, f) >= 9 || getMapTyp(g, f - 1) >= 9 || getMapTyp(g, f + 1) >= 9)
            {
                constructBuilding(g, f, RND_get(5) / 3 + 21);
                n++;
            }
        }
        Rail.resize(0);
        // Fills RndMap with 0..63 and swaps each entry with a random one, which keeps it a
        // permutation.
        for (m = 0; m < 64; m++)
        {
            RndMap[m] = m;
        }
        for (h = 0; h < 64; h++)
        {
            bc = RndMap[h];
            w = RND_get(64);
            RndMap[h] = RndMap[w];
            RndMap[w] = bc;
        }
    }

    /// <summary>
    /// Builds the triangle and quad primitives of building model no from shape list ia. They are
    /// stored at m_praBuilding[no*2] and [no*2+1], and the ones that exist are grouped.
    /// </summary>
    public Group createGroup_main(int no, int[] ia, int clr)
    {
        Group a;
        m_praBuilding[no * 2] = createPrimitive(ia, clr, 3);
        m_praBuilding[no * 2 + 1] = createPrimitive(ia, clr, 4);
        a = new Group();
        if (m_praBuilding[no * 2] != null)
        {
            a.addElement(m_praBuilding[no * 2]);
        }
        if (m_praBuilding[no * 2 + 1] != null)
        {
            a.addElement(m_praBuilding[no * 2 + 1]);
        }
        return a;
    }

    /// <summary>
    /// ia is a list of faces, each a vertex count k followed by k*3 coordinates. Only faces with 3
    /// vertices (for type 3) or 4 (for any other type) are taken. The first pass counts them; the
    /// second copies their coordinates and gives each face colour clr. Returns null when none
    /// match.
    /// </summary>
    public Primitive createPrimitive(int[] ia, int clr, int type)
    {
        int a, b, c, d;
        Primitive f;
        int g, h;
        Primitive i;
        int[] l;
        int[] m;
        h = 0;
        d = ((type == 3) ? 3 : 4);
        for (b = 0; b < ia.Length; b++)
        {
            if (ia[b] == d)
            {
                h++;
            }
            // Skips the face's coordinates; the loop's own ++ then moves past the next count.
            b += ia[b] * 3;
        }
        if (h == 0)
        {
            i = null;
        }
        else
        {
            f = new Primitive(type, 2560, h);
            m = f.getVertexArray();
            l = f.getColorArray();
            a = 0;
            for (c = 0; a < ia.Length; a++)
            {
                if (ia[a] != d)
                {
                    a += ia[a] * 3;
                    continue;
                }
                for (g = c * d * 3; g < (c + 1) * d * 3; g++)
                {
                    a++;
                    m[g] = ia[a];
                }
                l[c] = clr;
                c++;
            }
            createNormalArray(f);
            i = f;
        }
        return i;
    }

    /// <summary>
    /// Face normal from the first three vertices at idx: the edge v1-v0 crossed with the edge
    /// v2-v0.
    /// </summary>
    public Vector3D createNormalArray(int[] ia, int idx)
    {
        Vector3D a = new Vector3D(ia[idx + 3] - ia[idx], ia[idx + 4] - ia[idx + 1], ia[idx + 5] - ia[idx + 2]);
        Vector3D b = new Vector3D(ia[idx + 6] - ia[idx], ia[idx + 7] - ia[idx + 1], ia[idx + 8] - ia[idx + 2]);
        a.cross(b);
        return a;
    }

    /// <summary>
    /// The face stride is 9 ints for triangles and 12 for quads. Each normal is scaled by 4096 to
    /// integers and then passed to Primitive.normalize at its offset.
    /// </summary>
    public void createNormalArray(Primitive pr)
    {
        int a;
        int[] b;
        Vector3D c;
        int d = 12;
        if (pr.getPrimitiveType() == 3)
        {
            d = 9;
        }
        b = pr.getNormalArray();
        for (a = 0; a < pr.size(); a++)
        {
            c = createNormalArray(pr.getVertexArray(), a * d);
            b[a * 3] = (int)(c.getX() * 4096.0);
            b[a * 3 + 1] = (int)(c.getY() * 4096.0);
            b[a * 3 + 2] = (int)(c.getZ() * 4096.0);
            Primitive.normalize(b, a * 3);
        }
    }

    /// <summary>
    /// Hourly growth. First, each station may raise one building near it, paid from its waiting
    /// counts. Then one cell of each 8×8 block has its land value and road state updated, in the
    /// scrambled order of RndMap, so all 65536 cells are visited once every 64 calls.
    /// </summary>
    public void develop()
    {
        int a, b, c, d;
        int f;
        int g, h, i, l, m, n, p, r, s, t;
        for (f = 0; f < Station.size(); f++)
        {
            if (Station.m_Y[f] == -1)
            {
                continue;
            }
            // Class 0 growth uses m_PDH with a spread of 256. When m_PDO is larger, class 1 uses
            // half of m_PDO, a spread of 128 and a -1 level penalty. Below 5, nothing is built.
            p = 0;
            i = 256;
            g = 0;
            b = Station.m_PDH[f];
            if (Station.m_PDH[f] < Station.m_PDO[f])
            {
                p = 1;
                b = Station.m_PDO[f] / 2;
                g = -1;
                i = 128;
            }
            if (b < 5)
            {
                continue;
            }
            int v, w, x;
            // The offset on each axis is RND(i)*RND(i)/4096 with a random sign. It is at most 15
            // cells for spread 256 and 3 for 128, and is mostly small.
            int y = RND_get(i) * RND_get(i) / 4096 * (RND_get(2) * 2 - 1);
            x = RND_get(i) * RND_get(i) / 4096 * (RND_get(2) * 2 - 1);
            d = y + Station.m_Y[f];
            c = x + Station.m_X[f];
            w = eviction(d, c);
            // Class 1 loses its penalty next to any class 1 building and doubles its demand for
            // each neighbour of type 22 or more.
            if (p == 1)
            {
                if (getMapTyp(d - 1, c) >= 21)
                {
                    g = 0;
                }
                if (getMapTyp(d + 1, c) >= 21)
                {
                    g = 0;
                }
                if (getMapTyp(d, c - 1) >= 21)
                {
                    g = 0;
                }
                if (getMapTyp(d, c + 1) >= 21)
                {
                    g = 0;
                }
                if (getMapTyp(d - 1, c) >= 22)
                {
                    b *= 2;
                }
                if (getMapTyp(d + 1, c) >= 22)
                {
                    b *= 2;
                }
                if (getMapTyp(d, c - 1) >= 22)
                {
                    b *= 2;
                }
                if (getMapTyp(d, c + 1) >= 22)
                {
                    b *= 2;
                }
            }
            // Roads cut the distance cost: v is 5 with no neighbouring road, 2 with one, and 1
            // with two or more.
            v = 5 / (getRoadNeighbor(d, c) + 1);
            // The cap keeps RND_get(b*500) + b*250 below the int limit.
            if (b > 2863311)
            {
                b = 2863311;
            }
            // The level h is the fourth root of the demand draw, divided by the distance cost,
            // minus the eviction cost w. Example: b 100 with a draw of 25,000 gives a root of
            // 50,000 of about 14, and dividing by 5 at the station itself gives 2.
            h = Math.sqrt(Math.sqrt(RND_get(b * 500) + b * 250)) / (abs(y) * v + 5 + abs(x) * v) - w + g;
            // Nothing is built below level 1, nor when h is below w on a cell that is not type 3.
            if (h < 1 || h < w && getMapTyp(d, c) != 3)
            {
                continue;
            }
            if (h >= 12)
            {
                h = 12;
            }
            // The counter that paid for the building is spent. The level maps to type h+8 for
            // class 0 (9..20) or h+20 for class 1 (21..32).
            if (p == 0)
            {
                Station.m_PDH[f] = 0;
            }
            else
            {
                Station.m_PDO[f] = 0;
            }
            constructBuilding(d, c, h - 1 + p * 12 + 9);
        }
        for (n = 0; n < 32; n++)
        {
            for (m = 0; m < 32; m++)
            {
                // a picks the cell inside every block for this call: row a/8, column a%8. Example
                // a 19: cell (n*8+2, m*8+3).
                a = RndMap[m_sdwa[14]];
                t = n * 8 + a / 8;
                s = m * 8 + a % 8;
                a = t * 256 + s;
                // Station cells move their value one step toward the square root of their
                // station's m_PLM, capped at 127.
                if (m_sbaMapTyp[a] == 8)
                {
                    int z = StBuild.m_st[m_sdwaMapIdx[a]];
                    if (m_sbaMapVal[a] < Math.sqrt(Station.m_PLM[z]) && m_sbaMapVal[a] < 127)
                    {
                        addMapVal(a, 1);
                    }
                    else
                    {
                        addMapVal(a, -1);
                    }
                }
                else
                {
                    // Other cells are raised to the best neighbour's value minus 1, or minus 2
                    // when the cell is not road; values never drop here. Cells worth more than 1
                    // may become road.
                    l = searchNeiLandVal(a) - 1;
                    if (isMapRoad(m_sbaMapTyp[a]) == 0)
                    {
                        l--;
                    }
                    if (m_sbaMapVal[a] < l)
                    {
                        setMapVal(a, l);
                    }
                    if (m_sbaMapVal[a] > 1)
                    {
                        r = getRoadExtends(a);
                        if (r != -1)
                        {
                            setMapTyp(t, s, r);
                        }
                    }
                }
            }
        }
        // m_sdwa[14] cycles through 0..63, so the next call takes the next RndMap entry.
        m_sdwa[14]++;
        if (m_sdwa[14] == 64)
        {
            m_sdwa[14] = 0;
        }
    }

    /// <summary>
    /// Sets the cell type and stores the new building's index, so getBuildingIn and the others find
    /// it.
    /// </summary>
    public void constructBuilding(int my, int mx, int t)
    {
        setMapTyp(my, mx, t);
        setMapIdx(my, mx, Building.add(my, mx, t));
    }

    /// <summary>
    /// Highest land value among the four neighbours of cell yx (y*256+x). Off-map neighbours count
    /// as -1, so the result is at least -1.
    /// </summary>
    public int searchNeiLandVal(int yx)
    {
        int a, b, c;
        int d = yx / 256;
        c = yx % 256;
        b = -1;
        a = getMapVal(d - 1, c);
        if (b < a)
        {
            b = a;
        }
        a = getMapVal(d + 1, c);
        if (b < a)
        {
            b = a;
        }
        a = getMapVal(d, c - 1);
        if (b < a)
        {
            b = a;
        }
        a = getMapVal(d, c + 1);
        if (b < a)
        {
            b = a;
        }
        return b;
    }

    /// <summary>
    /// Steps between two of 8 directions around the ring. Example: 1 and 7 are 6 apart, so 2.
    /// </summary>
    public int diffVector(int a, int b)
    {
        int c = abs(a - b);
        int d = ((c < 4) ? c : 8 - c);
        return d;
    }

    /// <summary>
    /// Straight-line distance in cells between stations a and b, from Math.sqrt on integers.
    /// </summary>
    public int distance(int a, int b)
    {
        int c, d;
        int f = Station.m_Y[a] - Station.m_Y[b];
        d = Station.m_X[a] - Station.m_X[b];
        c = Math.sqrt(f * f + d * d);
        return c;
    }

    /// <summary>
    /// Draws the 2D direction arrow as a filled triangle. The tip is two direction vectors from the
    /// cell centre, using getVY and getVX (each -2..2) times half a cell. The base sits a quarter
    /// vector back and spreads across the direction. Pixel y grows downward, so the y parts are
    /// subtracted.
    /// </summary>
    public void drawArrow()
    {
        int a, b;
        int[] c;
        int[] d;
        if (m_sba[6] == 1)
        {
            return;
        }
        int f, g;
        int h = (m_iBlockSize + 1) / 2;
        g = getVY(m_iArrow) * h;
        f = getVX(m_iArrow) * h;
        b = getPYfromMY_AY() - h;
        a = getSXfromMX_AX() + h;
        d = new int[3];
        c = new int[3];
        d[0] = b - g * 2;
        c[0] = a + f * 2;
        b = b + g / 4;
        a = a - f / 4;
        c[1] = a + g / 2;
        d[1] = b + f / 2;
        c[2] = a - g / 2;
        d[2] = b - f / 2;
        m_tug.setColor(16711680);
        m_tug.m_g.fillPolygon(c, d, 3);
    }

    /// <summary>
    /// Cost level of clearing a cell for a new building. Off-map, track, road, station and owned
    /// (type 0) cells return int.MaxValue, so develop never builds there. Types 1 and 2 cost 0,
    /// type 3 costs 2, and a building costs twice 2 to its level. Example: type 12 (level 3) costs
    /// 16.
    /// </summary>
    public int eviction(int y, int x)
    {
        int a = getMapTyp(y, x);
        int b;
        if (a == -1)
        {
            b = 0x7fffffff;
        }
        else if (a == 4 || isMapRoad(a) != 0 || a == 8 || a == 0)
        {
            b = 0x7fffffff;
        }
        else if (a == 2 || a == 1)
        {
            b = 0;
        }
        else if (a == 3)
        {
            b = 2;
        }
        else if (a < 21)
        {
            b = pow_2(a - 9) * 2;
        }
        else
        {
            b = pow_2(a - 21) * 2;
        }

        return b;
    }

    /// <summary>
    /// Traces track from the start point m_iFY, m_iFX in direction d (degrees) toward the rail
    /// cursor m_swa[3], m_swa[4], in half-cell steps, totalling the cost in m_sqwCost. With s 0 it
    /// only plans and draws. Otherwise it marks track cells, adds branch points and the rail, and
    /// moves the start to the end. It stops when a step no longer gets closer, meets a station, or
    /// meets rail at a bad angle or rail it cannot cross.
    /// </summary>
    public void extendRail(int d, int s)
    {
        int a, b, c, f, g, h, i, l, m;
        int[] n;
        int p, r, t, v, w, x, y;
        int[] z;
        m_sqwCost = 0L;
        if (d < 0)
        {
            return;
        }
        w = d;
        d = TUJLib.getAngle16from360(d);
        b = getVY(d);
        a = getVX(d);
        // A start on a cell corner turns an axis step half a step toward the cursor's side (w, the
        // angle in degrees). A start on a horizontal edge needs a mostly vertical direction, and
        // vice versa. Directions that cannot leave the start point return early.
        if (m_iFY % 100 == 0 && m_iFX % 100 == 0)
        {
            if (abs(b) + abs(a) == 2)
            {
                if (a == 0)
                {
                    if (w > 90 && w < 270)
                    {
                        a = -1;
                    }
                    else
                    {
                        a = 1;
                    }
                }
                else if (w < 180)
                {
                    b = 1;
                }
                else
                {
                    b = -1;
                }
            }
        }
        else if (m_iFY % 100 == 0)
        {
            if (abs(b) < 2)
            {
                return;
            }
            if (abs(a) == 2)
            {
                a /= 2;
            }
        }
        else
        {
            if (abs(a) < 2)
            {
                return;
            }
            if (abs(b) == 2)
            {
                b /= 2;
            }
        }
        // With the start cases settled, the direction is recomputed from the vector. Each
        // component of 0, ±1 or ±2 becomes a step of 0, ±50 or ±100 rail units.
        d = TUJLib.getAngle360(b, a);
        b = b * 100 / 2;
        a = a * 100 / 2;
        i = 0;
        h = 0;
        // f, c start one step behind the start, so the first pass puts the previous point i, h on
        // the start itself.
        f = m_iFY - b;
        c = m_iFX - a;
        m = -1;
        g = -1;
        y = 0x7fffffff;
        x = 0x7fffffff;
        // The loop runs while the cursor is getting closer (g < x) and before the stop index y
        // that is set when joining existing track; l counts the steps.
        for (l = 0; g < x && l < y; l++)
        {
            i = f;
            h = c;
            f = i + b;
            c = h + a;
            // A branch found on the last pass is added at the point just left, at 500 each.
            if (m != -1)
            {
                m_sqwCost += 500L;
                addPoint(i, h, m, s);
                m = -1;
            }
            n = Rail.searchRailEnd(f, c);
            z = Rail.getRailAll(f, c);
            // If exactly one rail ends at the next point, being more than 30 degrees off ends the
            // trace. Otherwise, once moving, one more step joins that rail.
            if (n != null && n.Length == 1 && z.Length == 1)
            {
                if (TUJLib.diffAngle90(d, Rail.getAngle360(n[0])) > 30)
                {
                    break;
                }
                if (g != -1)
                {
                    y = l + 2;
                }
            }
            else if (z != null)
            {
                // At existing rail, Bunki.isSet checks for a branch toward the point ahead on the
                // first step, or back along the trace later. If a later point may branch, it gets
                // a reverse-direction branch, pays that cell's price and ends one step on; the
                // first point gets a branch in the trace direction. If no branch is possible, the
                // first step stops, and later points need Rail.isSetCross to pass.
                int ny, nx;
                if (g == -1)
                {
                    ny = f + b;
                    nx = c + a;
                }
                else
                {
                    ny = f - b;
                    nx = c - a;
                }
                if (Bunki.isSet(f, c, d, ny, nx) != 0)
                {
                    if (g != -1)
                    {
                        m = (d + 180) % 360;
                        m_sqwCost += getPrice(getMYfromRY(f), getMXfromRX(c));
                        y = l + 2;
                    }
                    else
                    {
                        m = d;
                    }
                }
                else
                {
                    if (g == -1)
                    {
                        break;
                    }
                    if (Rail.isSetCross(f, c, d) == 0)
                    {
                        break;
                    }
                }
            }
            // x and g are the squared distances to the rail cursor from the previous and the next
            // point; a step that does not reduce the distance ends the trace.
            w = m_swa[3] - i;
            v = m_swa[4] - h;
            x = w * w + v * v;
            w = m_swa[3] - f;
            v = m_swa[4] - c;
            g = w * w + v * v;
            if (g >= x)
            {
                break;
            }
            // t, r is the cell under the midpoint of this step. A station there ends the trace,
            // except on the first step.
            t = (i + b / 2) / 100;
            r = (h + a / 2) / 100;
            if (l > 0 && getMapTyp(t, r) == 8)
            {
                break;
            }
            p = getPrice(t, r);
            // Each step costs the tile price plus 36 (constructRail pays the whole). The land price
            // is booked as an asset, and the tile becomes track (type 4) with no index.
            m_sqwCost += (p + 36);
            if (s != 0 && l > 0)
            {
                m_la[3] += p;
                setMapTyp(t, r, 4, -1);
            }
        }
        // g is still -1, or the end is the start, when not a single step was taken, so nothing
        // costs anything.
        if (g == -1 || i == m_iFY && h == m_iFX)
        {
            m_sqwCost = 0L;
        }
        else if (s == 0)
        {
            // Plan mode draws the planned rail from the start to the end.
            putRail(m_iFY, m_iFX, i, h, 16776960);
        }
        else
        {
            // Building adds the rail and moves the start to its end, so the next build continues
            // from there.
            Rail.add((short)m_iFY, (short)m_iFX, (short)i, (short)h);
            m_iFY = i;
            m_iFX = h;
        }
    }

    /// <summary>
    /// Angle class between two direction bit sets. getDirection gives 0..3, and the difference is
    /// folded to 0, 1 or 2.
    /// </summary>
    public int getAngle(int pa, int pb)
    {
        int a, b, c;
        int d = getDirection(pa);
        c = getDirection(pb);
        a = abs(d - c);
        if (a < 2)
        {
            b = a;
        }
        else
        {
            b = 4 - a;
        }
        return b;
    }

    public int getClrR(int c)
    {
        int a = getByteFromInt(c, 2);
        return a;
    }

    public int getClrG(int c)
    {
        int a = getByteFromInt(c, 1);
        return a;
    }

    public int getClrB(int c)
    {
        int a = getByteFromInt(c, 0);
        return a;
    }

    /// <summary>
    /// Byte n of v for n 0 or 1; any other n returns v &gt;&gt; 16 with no mask.
    /// </summary>
    public int getByteFromInt(int v, int n)
    {
        int a;
        if (n == 0)
        {
            a = v & 255;
        }
        else if (n == 1)
        {
            a = v >> 8 & 255;
        }
        else
        {
            a = v >> 16;
        }

        return a;
    }

    /// <summary>
    /// Time of day in ms, with times before 10,800,000 ms (3:00) moved past midnight, so a day runs
    /// from 3:00 to 27:00. Example: 3,600,000 becomes 90,000,000.
    /// </summary>
    public int getDiaRecordTime()
    {
        int a = (int)(m_la[0] % 86400000L);
        if (a < 10800000)
        {
            a += 86400000;
        }
        return a;
    }

    /// <summary>
    /// Train units to map cell. One cell is 18,432,000,000 units, and an offset is added before the
    /// integer division. Example: 27,648,000,000, which is getUfM(1), gives 1.
    /// </summary>
    public int getMfU(long a)
    {
        int b = (int)((a + 626065408L) / 18432000000L);
        return b;
    }

    /// <summary>
    /// Converts internal train units to rail units, rounding to nearest: Rail.U_PER_R units per
    /// rail unit, with half of that added before dividing.
    /// </summary>
    public int getRfU(long a)
    {
        int b = (int)((a + Rail.U_PER_R / 2) / Rail.U_PER_R);
        return b;
    }

    /// <summary>
    /// Map cell to train units at the cell centre: a cells plus half of one. Example: 1 gives
    /// 27,648,000,000.
    /// </summary>
    public long getUfM(int a)
    {
        long b = a * 1152L * 1000L * 1000L * 16L + 9216000000L;
        return b;
    }

    /// <summary>
    /// Inverse of getRfU.
    /// </summary>
    public long getUfR(int a)
    {
        long b = a * Rail.U_PER_R;
        return b;
    }

    /// <summary>
    /// Converts a screen y measured from the bottom to a map cell, by way of rail units.
    /// </summary>
    public int getMYfromSY(int y)
    {
        int a = getMYfromRY(getRYfromSY(y));
        return a;
    }

    /// <summary>
    /// Rail units to cell, at 100 units per cell.
    /// </summary>
    public int getMYfromRY(int y)
    {
        int a = y / 100;
        return a;
    }

    /// <summary>
    /// Takes the offset from the screen centre, scales it to rail units and adds the view centre
    /// m_swa[5]. Example: height 480, block 20, centre 12,800 and y 340 give (340-240)*100/20 =
    /// 500, so 13,300.
    /// </summary>
    public int getRYfromSY(int y)
    {
        y -= getHeight() / 2;
        y = y * 100 / m_iBlockSize;
        int a = y + m_swa[5];
        return a;
    }

    /// <summary>
    /// Pixel y from the top is first flipped to a screen y measured from the bottom.
    /// </summary>
    public int getRYfromPY(int y)
    {
        int a = getRYfromSY(getHeight() - y - 1);
        return a;
    }

    public short getRYfromMY(int y)
    {
        short a = (short)(y * 100);
        return a;
    }

    /// <summary>
    /// Rail y of the centre of cell y.
    /// </summary>
    public short getRYfromMYC(int y)
    {
        short a = (short)(getRYfromMY(y) + 50);
        return a;
    }

    public int getSYfromMY(int y)
    {
        int a = getSYfromRY(y * 100);
        return a;
    }

    /// <summary>
    /// Pixel row, from the top, of the lower edge of cell row y.
    /// </summary>
    public int getPYfromMY(int y)
    {
        int a = getHeight() - getSYfromMY(y) - 1;
        return a;
    }

    public int getPYfromMY_AY()
    {
        int a = getPYfromMY(m_swa[1]);
        return a;
    }

    /// <summary>
    /// Inverse of getRYfromSY.
    /// </summary>
    public int getSYfromRY(int y)
    {
        y -= m_swa[5];
        y = y * m_iBlockSize / 100;
        int a = y + getHeight() / 2;
        return a;
    }

    public int getPYfromRY(int y)
    {
        int a = getHeight() - getSYfromRY(y) - 1;
        return a;
    }

    public int getMXfromSX(int x)
    {
        int a = getMXfromRX(getRXfromSX(x));
        return a;
    }

    public int getMXfromRX(int x)
    {
        int a = x / 100;
        return a;
    }

    /// <summary>
    /// Same as getRYfromSY but for x, with no flip.
    /// </summary>
    public int getRXfromSX(int x)
    {
        x -= getWidth() / 2;
        x = x * 100 / m_iBlockSize;
        int a = x + m_swa[6];
        return a;
    }

    public short getRXfromMX(int x)
    {
        short a = (short)(x * 100);
        return a;
    }

    public short getRXfromMXC(int x)
    {
        short a = (short)(getRXfromMX(x) + 50);
        return a;
    }

    public int getSXfromMX(int x)
    {
        int a = getSXfromRX(x * 100);
        return a;
    }

    public int getSXfromMX_AX()
    {
        int a = getSXfromMX(m_swa[2]);
        return a;
    }

    public int getSXfromRX(int x)
    {
        x -= m_swa[6];
        x = x * m_iBlockSize / 100;
        int a = x + getWidth() / 2;
        return a;
    }

    /// <summary>
    /// Pixel y to a row of the overview bitmap: the 25600 rail units of the map span m_iBMPHeight
    /// rows, with y flipped.
    /// </summary>
    public int getBYfromPY(int y)
    {
        y = getRYfromPY(y);
        y = 25600 - y;
        int a = m_iBMPHeight * y / 25600;
        return a;
    }

    public int getBXfromSX(int x)
    {
        x = getRXfromSX(x);
        int a = m_iBMPWidth * x / 25600;
        return a;
    }

    /// <summary>
    /// Screen height to bitmap rows, where one m_iBlockSize cell matches m_iBMPHeight/256 rows.
    /// </summary>
    public int getBHfromSH(int h)
    {
        int a = m_iBMPHeight * h / m_iBlockSize / 256;
        return a;
    }

    public int getBWfromSW(int w)
    {
        int a = m_iBMPWidth * w / m_iBlockSize / 256;
        return a;
    }

    /// <summary>
    /// Current ten-minute slot of the day, 0..143.
    /// </summary>
    public int getDiaTime()
    {
        int a = (int)(m_la[0] / 1000L / 60L / 10L % 144L);
        return a;
    }

    /// <summary>
    /// Axis class of a direction bit set: bits 0 or 4 give 0, bits 1 or 5 give 1, bits 2 or 6 give
    /// 2, and bits 3 or 7 give 3. No bits give 0.
    /// </summary>
    public int getDirection(int p)
    {
        int a;
        if ((p & 17) != 0)
        {
            a = 0;
        }
        else if ((p & 34) != 0)
        {
            a = 1;
        }
        else if ((p & 68) != 0)
        {
            a = 2;
        }
        else if ((p & 136) != 0)
        {
            a = 3;
        }
        else
        {
            a = 0;
        }

        return a;
    }

    /// <summary>
    /// Font chosen by m_sba[14] (0, 1 or other), except that screens before state 11 always use
    /// m_fontM.
    /// </summary>
    public DJFont getDJFont()
    {
        DJFont a;
        if (m_sba[14] == 0 || m_iState < 11)
        {
            a = m_fontM;
        }
        else if (m_sba[14] == 1)
        {
            a = m_fontS;
        }
        else
        {
            a = m_fontT;
        }
        return a;
    }

    public int getFontSize()
    {
        int a = getDJFont().getHeight();
        return a;
    }

    /// <summary>
    /// Hours since the clock started, after adding ams; the result is not reduced to a day.
    /// </summary>
    public int getHour(int ams)
    {
        int a = (int)((m_la[0] + ams) / 1000L / 60L / 60L);
        return a;
    }

    public int getHour()
    {
        int a = getHour(0);
        return a;
    }

    public int getLandValue(int y, int x)
    {
        int a = getLandValue(getMapVal(y, x));
        return a;
    }

    /// <summary>
    /// Price of land value v: pow_2_8(v)/4, which is 64 at value 0 and doubles every 8 steps.
    /// Example: 8 gives 128.
    /// </summary>
    public int getLandValue(int v)
    {
        int a = pow_2_8(v) / 4;
        return a;
    }

    /// <summary>
    /// Screen width in half-character columns; getTimeString_main picks its format from it.
    /// </summary>
    public int getTextWidth()
    {
        int a = getWidth() * 2 / getFontSize();
        return a;
    }

    /// <summary>
    /// Index 0..7 of the lowest set bit of d, or -1 when none of the 8 bits is set.
    /// </summary>
    public int getVector(int d)
    {
        int a;
        if ((d & 1) != 0)
        {
            a = 0;
        }
        else if ((d & 2) != 0)
        {
            a = 1;
        }
        else if ((d & 4) != 0)
        {
            a = 2;
        }
        else if ((d & 8) != 0)
        {
            a = 3;
        }
        else if ((d & 16) != 0)
        {
            a = 4;
        }
        else if ((d & 32) != 0)
        {
            a = 5;
        }
        else if ((d & 64) != 0)
        {
            a = 6;
        }
        else if ((d & 128) != 0)
        {
            a = 7;
        }
        else
        {
            a = -1;
        }

        return a;
    }

    /// <summary>
    /// Steps between two of 8 directions around the ring, 0..4.
    /// </summary>
    public int getVectorDiff(int v, int w)
    {
        int a = abs(v - w);
        if (a > 4)
        {
            a = 8 - a;
        }
        return a;
    }

    public int getVectorDiffFromD(int a, int b)
    {
        int c = getVectorDiff(getVector(a), getVector(b));
        return c;
    }

    /// <summary>
    /// Load of the building at a cell, reached through the map index layer; off-map gives -1.
    /// </summary>
    public int getBuildingIn(int y, int x)
    {
        int a;
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            a = -1;
        }
        else
        {
            a = Building.m_in[m_sdwaMapIdx[y * 256 + x]];
        }

        return a;
    }

    public int getBuildingOut(int y, int x)
    {
        int a;
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            a = -1;
        }
        else
        {
            a = Building.m_out[m_sdwaMapIdx[y * 256 + x]];
        }

        return a;
    }

    public int getMapVal(int y, int x)
    {
        int a;
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            a = -1;
        }
        else
        {
            a = m_sbaMapVal[y * 256 + x];
        }

        return a;
    }

    /// <summary>
    /// First train whose position m_aMY[a*2], m_aMX[a*2] lies in cell y, x, or -1 when there is
    /// none.
    /// </summary>
    public int getMapTrain(int y, int x)
    {
        int a, b;
        for (a = 0; a < Train.size(); a++)
        {
            if (getMfU(Train.m_aMY[a * 2]) == y && getMfU(Train.m_aMX[a * 2]) == x)
            {
                return a;
            }
        }
        b = -1;
        return b;
    }

    /// <summary>
    /// Cell type, or -1 outside 0..255 on either axis. The neighbour scans throughout rely on this
    /// instead of their own bounds checks.
    /// </summary>
    public int getMapTyp(int y, int x)
    {
        int a;
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            a = -1;
        }
        else
        {
            a = m_sbaMapTyp[y * 256 + x];
        }

        return a;
    }

    public int getMapIdx(int y, int x)
    {
        int a;
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            a = -1;
        }
        else
        {
            a = m_sdwaMapIdx[y * 256 + x];
        }

        return a;
    }

    /// <summary>
    /// Road type that cell a should become, judged from its four neighbours, or -1. Flag 17 comes
    /// from the x neighbours and 68 from the y neighbours. Both together (85) give type 7, 17 alone
    /// gives type 5, and 68 alone gives type 6. Track, station and type 7 cells never change.
    /// </summary>
    public int getRoadExtends(int a)
    {
        int b, c;
        int d = m_sbaMapTyp[a];
        if (d == 4 || d == 8 || d == 7)
        {
            b = -1;
            return b;
        }
        c = getRoadExtends_main(a, -1, 0) | getRoadExtends_main(a, 1, 0) | getRoadExtends_main(a, 0, -1) | getRoadExtends_main(a, 0, 1);
        if (c == 17)
        {
            b = 5;
        }
        else if (c == 68)
        {
            b = 6;
        }
        else if (c == 85)
        {
            b = 7;
        }
        else
        {
            b = -1;
        }

        return b;
    }

    /// <summary>
    /// Checks the neighbour at (y+w, x+v). A road continuing along that axis gives the flag at
    /// once: type 6 or 7 along y, type 5 or 7 along x. Otherwise the neighbour and the cell beyond
    /// it must both be station cells, or track cells with an index, so roads reach across such a
    /// pair. Anything else gives 0.
    /// </summary>
    public int getRoadExtends_main(int a, int w, int v)
    {
        int b;
        int c = a / 256 + w;
        b = a % 256 + v;
        int d;
        int f = getMapTyp(c, b);
        if (f == 6 || f == 7)
        {
            if (w != 0)
            {
                d = 68;
                return d;
            }
        }
        if (f == 5 || f == 7)
        {
            if (v != 0)
            {
                d = 17;
                return d;
            }
        }
        if (f != 8)
        {
            if (f != 4 || getMapIdx(c, b) == -1)
            {
                d = 0;
                return d;
            }
        }
        c += w;
        b += v;
        if (getMapTyp(c, b) != 8)
        {
            if (getMapTyp(c, b) != 4 || getMapIdx(c, b) == -1)
            {
                d = 0;
                return d;
            }
        }
        if (v == 0)
        {
            d = 68;
        }
        else
        {
            d = 17;
        }

        return d;
    }

    /// <summary>
    /// Counts the roads leading into the cell: type 6 above or below, and type 5 to the left or
    /// right.
    /// </summary>
    public int getRoadNeighbor(int y, int x)
    {
        int a = 0;
        if (getMapTyp(y - 1, x) == 6)
        {
            a++;
        }
        if (getMapTyp(y + 1, x) == 6)
        {
            a++;
        }
        if (getMapTyp(y, x - 1) == 5)
        {
            a++;
        }
        if (getMapTyp(y, x + 1) == 5)
        {
            a++;
        }
        return a;
    }

    /// <summary>
    /// Refresh interval in ms that paint uses for setting m_sba[13]; values past 5 give 1000.
    /// </summary>
    public int getRRate()
    {
        int a;
        switch (m_sba[13])
        {
            case 0:
                a = 16;
                break;
            case 1:
                a = 20;
                break;
            case 2:
                a = 40;
                break;
            case 3:
                a = 50;
                break;
            case 4:
                a = 100;
                break;
            case 5:
                a = 200;
                break;
            default: a = 1000; break;
        }
        return a;
    }

    /// <summary>
    /// x part, -2..2, of 16-direction d, where direction 0 runs along +x and 4 along +y. Example: d
    /// 1 gives x 2 and y 1; d 2 gives 2 and 2.
    /// </summary>
    public int getVX(int d)
    {
        int a;
        if (d >= 6 && d <= 10)
        {
            a = -2;
        }
        else if (d == 5 || d == 11)
        {
            a = -1;
        }
        else if (d == 4 || d == 12)
        {
            a = 0;
        }
        else if (d == 3 || d == 13)
        {
            a = 1;
        }
        else
        {
            a = 2;
        }

        return a;
    }

    /// <summary>
    /// y part, -2..2, of the same 16 directions.
    /// </summary>
    public int getVY(int d)
    {
        int a;
        if (d >= 2 && d <= 6)
        {
            a = 2;
        }
        else if (d == 1 || d == 7)
        {
            a = 1;
        }
        else if (d == 0 || d == 8)
        {
            a = 0;
        }
        else if (d == 9 || d == 15)
        {
            a = -1;
        }
        else
        {
            a = -2;
        }

        return a;
    }

    /// <summary>
    /// Changes the zoom m_swa[0] by a, wrapping values below 1 to 7. The cell size becomes the
    /// larger of max(2, shorter side/256) and shorter side*8/zoom/20. Example: side 480 at zoom 3
    /// gives 64 px. The cursor is then moved until it is on screen. Returns 1 when the size
    /// changed, or when it is already at the minimum and a is positive; otherwise 0.
    /// </summary>
    public byte renewBlockSize(int a)
    {
        // Diagram cells are 1/80 of the screen.
        m_iDiaSizeY = getHeight() / 80;
        m_iDiaSizeX = getWidth() / 80;
        int b, c;
        byte d;
        int f;
        int h = m_iBlockSize;
        m_swa[0] += (short)a;
        if (m_swa[0] < 1)
        {
            m_swa[0] = 7;
        }
        b = ((getHeight() < getWidth()) ? getHeight() : getWidth());
        c = ((2 > b / 256) ? 2 : b / 256);
        if (b * 8 / m_swa[0] / 20 > c)
        {
            f = b * 8 / m_swa[0] / 20;
        }
        else
        {
            f = c;
        }

        m_iBlockSize = f;
        while (getPYfromMY_AY() < getFontSize() + m_iBlockSize)
        {
            m_swa[1]--;
        }

        while (getPYfromMY_AY() > getHeight() - getFontSize())
        {
            m_swa[1]++;
        }

        while (getSXfromMX_AX() > getWidth() - m_iBlockSize * 2)
        {
            m_swa[2]--;
        }

        while (getSXfromMX_AX() < m_iBlockSize)
        {
            m_swa[2]++;
        }
        if (h == m_iBlockSize)
        {
            if (m_iBlockSize != c || a <= 0)
            {
                d = 0;
                return d;
            }
        }

        d = 1;
        return d;
    }

    public void renewDiaPos()
    {
        m_iDiaPos = getDiaTime();
    }

    /// <summary>
    /// Runs up to ms of game time and returns how much ran. Time goes in chunks of at most an hour,
    /// cut to end exactly on the next hour, so renewPassenger (with the finished hour, 0..23),
    /// develop and putDT run once per hour. It stops early when advanceTrain runs less than asked,
    /// or when the clock reaches a fixed end value. Example: clock 3,599,000 and ms 5000 give a
    /// first chunk of 1,000.
    /// </summary>
    public int nextFrame(int ms)
    {
        int a;
        long b;
        int c, d;
        if (ms == 0)
        {
            d = 0;
            return d;
        }
        a = 0;
        // Nothing runs while m_sba[2] is positive.
        if (ms == 0 || m_sba[2] > 0)
        {
            d = 0;
            return d;
        }
        do
        {
            c = ((ms - a < 3600000) ? (ms - a) : 3600000);
            b = getHour(c);
            if (b != getHour())
            {
                c = (int)(3600000L - m_la[0] % 3600000L);
            }
            b = getHour();
            int f = advanceTrain(c);
            a += f;
            if (getHour() != b)
            {
                renewPassenger((int)(b % 24L));
                develop();
                putDT();
            }
            if (m_la[0] == 165542400000L)
            {
                break;
            }
            if (f != c)
            {
                break;
            }
        }
        while (ms > a);
        putDT();
        return a;
    }

    public void getTimeString(ref J_String a, long t)
    {
        Calendar b = Calendar.getInstance();
        b.setTimeInMillis(t);
        getTimeString_main(ref a, b);
    }

    /// <summary>
    /// Picks how many calendar fields to show from the text width: four from 25 columns, three from
    /// 23, otherwise two.
    /// </summary>
    public void getTimeString_main(ref J_String a, Calendar c)
    {
        int b = getTextWidth();
        if (b >= 25)
        {
            createTimeString(ref a, c.get(4), c.get(5), c.get(6), c.get(7));
        }
        else if (b >= 23)
        {
            createTimeString(ref a, c.get(4), c.get(5), c.get(6));
        }
        else
        {
            createTimeString(ref a, c.get(4), c.get(5));
        }
    }

    /// <summary>
    /// Draws the screen for m_iState; states below 2 and pending IME events draw nothing. Windows
    /// are put in order, so later ones cover earlier ones.
    /// </summary>
    public void paint(Graphics g)
    {
        J_String d = default;
        if (m_iState < 2)
        {
            return;
        }
        if (m_b2IME != 0)
        {
            return;
        }
        m_bPaint = 1;
        int a, b;
        uint c;
        // m_dwLastRefresh moves by the elapsed time, but by at most one refresh interval. If it is
        // still more than ten intervals behind, it jumps to now. Example: with an interval of 50
        // and 600 behind, it moves 50, is 550 behind, and resets.
        c = ((uint)getRRate() < Module1.timeGetTime() - m_dwLastRefresh ? (uint)getRRate() : Module1.timeGetTime() - m_dwLastRefresh);
        m_dwLastRefresh += c;
        if (Module1.timeGetTime() - m_dwLastRefresh > (uint)(getRRate() * 10))
        {
            m_dwLastRefresh = Module1.timeGetTime();
        }
        g.@lock();
        // The shared drawing wrapper and the window classes all draw into this Graphics until
        // unlock.
        m_tug.m_g = g;
        TUW_Text.m_tug = m_tug;
        TUWnd.m_tug = TUW_Text.m_tug;
        m_tug.setFont(getDJFont());
        a = m_iState;
        a -= 2;
        switch (a)
        {
            case 0:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                TUWnd2.put(m_iWndTitleMenu);
                if (m_iMsgWait != 0)
                {
                    TUWnd2.put(m_iWndMsg);
                }
                break;
            case 1:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                TUWnd2.put(m_iWndTitleHajime);
                break;
            case 2:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                TUWnd2.put(m_iWndTitleSonotaA);
                break;
            case 3:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                // The login window shows the ID, and the password as asterisks.
                TUWnd.setString(m_iWndTitleLogin, 4, new J_String(LoginID));
                toAsterString(ref d, LoginPass);
                TUWnd.setString(m_iWndTitleLogin, 5, d);
                TUWnd2.put(m_iWndTitleLogin);
                TUWnd.setY(m_iWndYesNo, getHeight() * 3 / 5);
                TUWnd2.put(m_iWndYesNo);
                if (m_iMsgWait != 0)
                {
                    TUWnd2.put(m_iWndMsg);
                }
                break;
            case 4:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                TUWnd2.put(m_iWndTitleLogin);
                TUWnd2.put(m_iWndMsg);
                break;
            case 5:
                TUWnd2.put(m_iWndBG);
                TUWnd2.put(m_iWndTitleBG);
                TUWnd2.put(m_iWndTitleSonotaB);
                if (m_iMsgWait != 0)
                {
                    TUWnd2.put(m_iWndMsg);
                }
                break;
            case 6:
            case 7:
                TUWnd2.put(m_iWndMsg);
                break;
            case 8:
                m_tug.setColor(0);
                g.fillRect(0, 0, getWidth(), getHeight());
                break;
            case 9:
                // While the command menu or a diagram is open, the map is redrawn only when
                // m_bRepaint is clear or m_bPutMap asks for it.
                if (m_bCmd == 0 && m_bPointDia == 0 && m_bFormDia == 0 || (m_bRepaint == 0 || m_bPutMap != 0))
                {
                    m_bPutMap = 0;
                    putMap(g);
                }
                TUWnd2.put(m_iWndDate);
                TUWnd2.put(m_iWndTime);
                if (m_sba[4] != 0)
                {
                    // The fund window sits (m_sba[4] & 3) bands up from the bottom, with value 4
                    // counting as one band; 0 hides it.
                    b = m_sba[4] & 3;
                    if (m_sba[4] == 4)
                    {
                        b = 1;
                    }
                    TUWnd.m_iaY[m_iWndFund] = getHeight() - getFontSize() * 13 / 6 * b;
                    TUWnd2.put(m_iWndFund);
                }
                if (m_bTrain != 0)
                {
                    TUWnd2.put(m_iWndTrainList);
                }
                if (m_bCmd != 0)
                {
                    TUWnd2.put(m_iWndCmd);
                    if (m_bCRail != 0)
                    {
                        TUWnd2.put(m_iWndCRail);
                    }
                    if (m_bCTrain != 0)
                    {
                        TUWnd2.put(m_iWndCTrain);
                    }
                    if (m_bCStation != 0)
                    {
                        TUWnd2.put(m_iWndCStation);
                    }
                    if (m_bCTochi != 0)
                    {
                        TUWnd2.put(m_iWndCTochi);
                    }
                    if (m_bCFunc != 0)
                    {
                        TUWnd2.put(m_iWndCFunc);
                    }
                    if (m_bCFCPut != 0)
                    {
                        TUWnd2.put(m_iWndCFCPut);
                    }
                    if (m_bCFCBalance != 0)
                    {
                        TUWnd2.put(m_iWndCFCBalance);
                    }
                    if (m_bCFCRRate != 0)
                    {
                        TUWnd2.put(m_iWndCFCRRate);
                    }
                    if (m_bCFCFont != 0)
                    {
                        TUWnd2.put(m_iWndCFCFont);
                    }
                    if (m_bCFCEtc != 0)
                    {
                        TUWnd2.put(m_iWndCFCEtc);
                    }
                }
                if (m_bCTrain != 0)
                {
                    TUWnd2.put(m_iWndCTrain);
                }
                if (m_bCursorM != 0)
                {
                    putCursorM(g);
                }
                else if (m_bCursorR != 0)
                {
                    putCursorR(g);
                }
                else if (m_iFY != -1)
                {
                    putPlan();
                }
                if (m_iArrow != -1)
                {
                    drawArrow();
                }
                if (m_bPointDia != 0)
                {
                    putPointDia();
                }
                if (m_bFormDia != 0)
                {
                    putFormDia();
                }
                if (m_bStation != 0)
                {
                    putStation();
                }
                if (m_bTrainCmd != 0)
                {
                    TUWnd2.put(m_iWndTrainCmd);
                }
                if (m_iTrainIdx != -1)
                {
                    putTrainState();
                    TUWnd2.put(m_iWndTrainState);
                    TUWnd2.put(m_iWndTrainStateB);
                }
                if (m_bBuyTrain != 0)
                {
                    putBuyTrain();
                    TUWnd2.put(m_iWndBuyTrain);
                }
                if (m_iMsgWait != 0)
                {
                    TUWnd2.put(m_iWndMsg);
                }
                if (m_bYesNo != 0)
                {
                    TUWnd.setY(m_iWndYesNo, getHeight() * 3 / 5);
                    TUWnd2.put(m_iWndYesNo);
                }
                break;
            case 10:
                putMap(g);
                TUWnd2.put(m_iWndDate);
                TUWnd2.put(m_iWndTime);
                TUWnd2.put(m_iWndRank);
                // The yes/no choice shows only when funds plus assets exceed m_la[4].
                if (m_la[4] < m_la[1] + m_la[3])
                {
                    TUWnd.setY(m_iWndYesNo, getHeight() / 2 + m_fontM.getHeight() * 6 / 2);
                    TUWnd2.put(m_iWndYesNo);
                }
                break;
            case 11:
                TUWnd2.put(m_iWndEntryMain);
                TUWnd2.put(m_iWndEntryCmd);
                break;
            case 12:
                putMap(g);
                TUWnd2.put(m_iWndDate);
                TUWnd2.put(m_iWndTime);
                TUWnd2.put(m_iWndRank);
                break;
            case 13:
                TUWnd2.put(m_iWndRankResultMain);
                TUWnd2.put(m_iWndRankResultCmd);
                break;
        }
        g.unlock(1);
        m_bRepaint = 0;
        m_bPaint = 0;
    }

    /// <summary>
    /// Screen y, measured from the bottom, of cell row y, taking the view centre in whole cells.
    /// </summary>
    public int getCursorY(int y)
    {
        int a = (y - m_swa[5] / 100) * m_iBlockSize + getHeight() / 2;
        return a;
    }

    public int getCursorX(int x)
    {
        int a = (x - m_swa[6] / 100) * m_iBlockSize + getWidth() / 2;
        return a;
    }

    /// <summary>
    /// Cost of taking a cell. Owned (0) and track (4) cells cost nothing, and type 3 costs land
    /// plus 100. Buildings cost land plus 2^L*(L+2)*200 at level L, and others cost just land.
    /// Example: type 11 (L 2) costs land + 3200.
    /// </summary>
    public int getPrice(int my, int mx)
    {
        int a = getMapTyp(my, mx);
        int b;
        int c = getLandValue(my, mx);
        if (a == 0)
        {
            b = 0;
        }
        else if (a == 4)
        {
            b = 0;
        }
        else if (a == 3)
        {
            b = c + 100;
        }
        else if (a >= 9 && a <= 20)
        {
            a -= 9;
            b = c + pow_2(a) * (a + 2) * 200;
        }
        else if (a >= 21 && a <= 32)
        {
            a -= 21;
            b = c + pow_2(a) * (a + 2) * 200;
        }
        else
        {
            b = c;
        }
        return b;
    }

    /// <summary>
    /// Visits the rectangle from (y, x) to (w, v) inclusive, in either direction, totals m_sqwCost
    /// and marks each counted cell. In 3D it marks m_sbaSelectRegion after clearing it; in 2D it
    /// draws the cell's outline. With s -1 or more it counts buyable cells at their price, and with
    /// s 0 or more it also sets them to type s. Below -1 it counts owned cells at land value, and
    /// with s -3 sets them to type 1. Example: y 5 to 3 with x 2 to 4 visits 9 cells.
    /// </summary>
    public void selectRegion(int y, int x, int w, int v, int s)
    {
        int a, b;
        if (m_sba[6] == 1)
        {
            for (int c = 0; c < 256 * 256; c++)
            {
                m_sbaSelectRegion[c] = 0;
            }
        }
        m_sqwCost = 0L;
        m_tug.setColor(6710886);
        b = y;
        while (true)
        {
            a = x;
            while (true)
            {
                if (s >= -1)
                {
                    if (isBuyLand(b, a) != 0)
                    {
                        if (m_sba[6] == 1)
                        {
                            m_sbaSelectRegion[b * 256 + a] = 1;
                        }
                        else
                        {
                            m_tug.m_g.drawRect(getSXfromMX(a), getPYfromMY(b) - m_iBlockSize, m_iBlockSize, m_iBlockSize);
                        }
                        m_sqwCost += getPrice(b, a);
                        if (s >= 0)
                        {
                            setMapTyp(b, a, s);
                        }
                    }
                }
                else if (getMapTyp(b, a) == 0)
                {
                    if (m_sba[6] == 1)
                    {
                        m_sbaSelectRegion[b * 256 + a] = 1;
                    }
                    else
                    {
                        m_tug.m_g.drawRect(getSXfromMX(a), getPYfromMY(b) - m_iBlockSize, m_iBlockSize, m_iBlockSize);
                    }
                    m_sqwCost += getLandValue(b, a);
                    if (s == -3)
                    {
                        setMapTyp(b, a, 1);
                    }
                }
                if (a == v)
                {
                    break;
                }
                a += getSign(v - x);
            }
            if (b == w)
            {
                break;
            }
            b += getSign(w - y);
        }
    }

    /// <summary>
    /// Owned, track and station cells cannot be bought; any other type can.
    /// </summary>
    public byte isBuyLand(int y, int x)
    {
        byte a;
        int b = getMapTyp(y, x);
        if (b == 0)
        {
            a = 0;
        }
        else if (b == 4)
        {
            a = 0;
        }
        else if (b == 8)
        {
            a = 0;
        }
        else
        {
            a = 1;
        }

        return a;
    }

    /// <summary>
    /// Returns 1 for every n.
    /// </summary>
    public byte isPlugin(int n)
    {
        byte a = 1;
        return a;
    }

    /// <summary>
    /// Renders the 3D view with OpenGL: a parallel view sized by zoom and a camera above and behind
    /// the fine cursor position. Lighting is ambient plus daylight. Then come the sea, visible
    /// ground chunks, buildings, stations, platforms, trains, the rail plan or selected region,
    /// rails, and the arrow or cursor. Only objects within bt cells of the cursor are drawn.
    /// </summary>
    public unsafe void putMap3D()
    {
        Graphics3D a;
        int b, c, d, f, g, h, i, l, m, n, p, r, s, t, v;
        Light w;
        int x, y;
        Light bj;
        int bt, by;
        Transform bx, bz, ca, cc, cd, e5, f0, f1;
        int fy, fx, ty, tx, hc, len;
        int[] yx;
        int f3;
        Vector3D eye, at, up;
        a = m_tug.m_g3;
        Module1.wglMakeCurrent(m_gl.m_hDC, Module1.g_hRC);
        Module1.glClear(16640u);
        Module1.glLoadIdentity();
        // The view size is 200 rail units per zoom step, stretched along the longer screen side.
        y = m_swa[0] * 200;
        x = m_swa[0] * 200;
        if (getWidth() < getHeight())
        {
            y = y * getHeight() / getWidth();
        }
        else
        {
            x = x * getWidth() / getHeight();
        }

        a.setParallelView(x, y);
        // Dividing m_sdwa by 20 turns the fine position into rail units. The eye sits 500 along x,
        // 1000 back along y and 1000 up.
        eye = new Vector3D(m_sdwa[13] / 20 + 500, m_sdwa[12] / 20 - 1000, 1000f);
        at = new Vector3D(m_sdwa[13] / 20, m_sdwa[12] / 20, 0f);
        up = new Vector3D(0f, 0f, 1f);
        m_trans.lookAt(eye, at, up);
        a.setTransform(m_trans);
        bj = new Light();
        bj.setMode(128);
        bj.setColor(16777215);
        bj.setIntensity(4f);
        a.addLight(bj, null);
        by = (int)(m_la[0] % 86400000L);
        by = 43200000 - by;
        // by is the ms from now to noon. f3 is positive only within 9 hours of noon, and daylight
        // is added only when f3 is above an hour, from 4:00 to 20:00. Intensity is 0.82 -
        // 9h/f3/11, about 0.73 at noon and near 0 at 4:00.
        f3 = 32400000 - abs(by);
        if (f3 > 3600000)
        {
            w = new Light();
            w.setMode(129);
            w.setColor(16777215);
            w.setIntensity((float)(0.8199999928474426 - 32400000.0 / ((float)f3) / 11.0));
            // The x part of the light direction is minus the hours to noon.
            w.setVector(new Vector3D((float)(-(float)by / 1000d / 60d / 60d), 2f, -3f));
            a.addLight(w, null);
        }
        a.renderObject3D(m_prSea, null);
        b = 0;
        // bt is half the view in cells; v, s and t, r bound the rows and columns drawn.
        bt = ((y > x) ? y : x) / 100;
        v = m_swa[1] - bt;
        t = m_swa[2] - bt;
        s = m_swa[1] + bt;
        r = m_swa[2] + bt;
        for (p = 0; p < 32; p++)
        {
            for (n = 0; n < 32; n++)
            {
                // Ground comes in 32×32 chunks of 8×8 cells, and chunk p, n has index p*32+n.
                if (p * 8 + 7 < v || p * 8 > s || n * 8 + 7 < t || n * 8 > r)
                {
                    continue;
                }
                int nb = p * 256 / 8 + n;
                a.renderObject3D(m_praGround[nb], null);
                b++;
            }
        }
        for (m = 0; m < 256; m++)
        {
            for (l = 0; l < 256; l++)
            {
                if (m < v || m > s || l < t || l > r)
                {
                    continue;
                }
                hc = getMapTyp(m, l);
                if (hc < 9 || hc > 32)
                {
                    continue;
                }
                f0 = new Transform();
                f0.translate(l * 100 + 50, m * 100 + 50, 0f);
                // Building types 9..32 pick model hc-9.
                a.renderObject3D(m_graBuilding[hc - 9], f0);
                b++;
            }
        }
        for (f = 0; f < StBuild.size(); f++)
        {
            if (StBuild.isValid(f) == 0)
            {
                continue;
            }
            if (StBuild.m_my[f] < v || StBuild.m_my[f] > s || StBuild.m_mx[f] < t || StBuild.m_mx[f] > r)
            {
                continue;
            }
            f1 = new Transform();
            f1.translate(StBuild.m_mx[f] * 100 + 50, StBuild.m_my[f] * 100 + 50, 0f);
            a.renderObject3D(m_prStBuild, f1);
            b++;
        }
        for (d = 0; d < Form.size(); d++)
        {
            if (Form.isValid(d) == 0)
            {
                continue;
            }
            if (Form.m_my[d] < v || Form.m_my[d] > s || Form.m_mx[d] < t || Form.m_mx[d] > r)
            {
                continue;
            }
            yx = Rail.getFormRYX(d);
            cc = new Transform();
            cc.translate(yx[1], yx[0], 0f);
            cc.rotate(0f, 0f, 1f, Rail.getFormAngle360(d));
            a.renderObject3D(m_prPlatform, cc);
            b++;
        }
        for (c = 0; c < Train.size(); c++)
        {
            if (Train.isArrange(c) == 0)
            {
                continue;
            }
            if (Train.getMY(c, 0) < v || Train.getMY(c, 0) > s || Train.getMX(c, 0) < t || Train.getMX(c, 0) > r)
            {
                continue;
            }
            setPrimitiveTrainClr(Train.m_Clr[c]);
            e5 = new Transform();
            e5.translate(Train.getRCX(c), Train.getRCY(c), 0f);
            e5.rotate(0f, 0f, 1f, TUJLib.getAngle360(Train.getVector(c)));
            a.renderObject3D(m_prTrain, e5);
            b++;
        }
        if (m_iFY != -1)
        {
            // With m_iFT 0, the planned rail stored by putRail is drawn, stretched to its length
            // over a 100-unit model; otherwise the selected region cells are drawn.
            if (m_iFT == 0)
            {
                bx = new Transform();
                bx.translate((m_iPutRailFX + m_iPutRailTX) / 2, (m_iPutRailFY + m_iPutRailTY) / 2, 0f);
                bx.rotate(0f, 0f, 1f, TUJLib.getAngle(m_iPutRailFY, m_iPutRailFX, m_iPutRailTY, m_iPutRailTX));
                len = TUJLib.getLength(m_iPutRailFY, m_iPutRailFX, m_iPutRailTY, m_iPutRailTX);
                bx.scale((float)(len / 100d), 1f, 1f);
                a.renderObject3D(m_prRail, bx);
                b++;
            }
            else
            {
                for (i = 0; i < 256; i++)
                {
                    if (i < v)
                    {
                        continue;
                    }
                    if (i > s)
                    {
                        break;
                    }
                    for (h = 0; h < 256; h++)
                    {
                        if (h < t)
                        {
                            continue;
                        }
                        if (h > r)
                        {
                            break;
                        }
                        if (m_sbaSelectRegion[i * 256 + h] == 0)
                        {
                            continue;
                        }
                        bz = new Transform();
                        bz.translate(getRXfromMX(h), getRYfromMY(i), 0f);
                        a.renderObject3D(m_prSelectRegion, bz);
                        b++;
                    }
                }
            }
        }
        for (g = 0; g < Rail.size(); g++)
        {
            if (Rail.isValid(g) == 0)
            {
                continue;
            }
            fy = Rail.m_iFY[g];
            fx = Rail.m_iFX[g];
            ty = Rail.m_iTY[g];
            tx = Rail.m_iTX[g];
            cd = new Transform();
            cd.translate((fx + tx) / 2, (fy + ty) / 2, 0f);
            cd.rotate(0f, 0f, 1f, TUJLib.getAngle(fy, fx, ty, tx));
            len = TUJLib.getLength(fy, fx, ty, tx);
            cd.scale((float)(len / 100d), 1f, 1f);
            a.renderObject3D(m_prRail, cd);
            b++;
        }
        if (m_iArrow != -1)
        {
            ca = new Transform();
            ca.translate(getRXfromMX(m_swa[2]), getRYfromMY(m_swa[1]), 0f);
            // The arrow turns m_iArrow*360/16 degrees, in integer steps of 22 or 23.
            ca.rotate(0f, 0f, 1f, m_iArrow * 360 / 16);
            a.renderObject3D(m_prArrow, ca);
        }
        else if (m_bTrainLock == 0)
        {
            set3dCursor();
            bx = new Transform();
            bx.translate(getRXfromMX(m_swa[2]) + 50, getRYfromMY(m_swa[1]) + 50, 0f);
            a.renderObject3D(m_prCursorA, bx);
            a.renderObject3D(m_prCursorW, null);
        }
        a.flushBuffer();
    }

    /// <summary>
    /// Writes the cursor's 24 vertices at z 1: three square outlines around the cursor cell. They
    /// run from 7, 4 and 1 units before the cell's corner to 106, 103 and 100 units after it. Each
    /// square is four segments given as point pairs.
    /// </summary>
    public void set3dCursor()
    {
        int[] a;
        int b;
        int c = m_swa[1] * 100;
        b = m_swa[2] * 100;
        a = m_prCursorW.getVertexArray();
        a[0] = b - 7;
        a[1] = c - 7;
        a[2] = 1;
        a[3] = b + 106;
        a[4] = c - 7;
        a[5] = 1;
        a[6] = b + 106;
        a[7] = c - 7;
        a[8] = 1;
        a[9] = b + 106;
        a[10] = c + 106;
        a[11] = 1;
        a[12] = b + 106;
        a[13] = c + 106;
        a[14] = 1;
        a[15] = b - 7;
        a[16] = c + 106;
        a[17] = 1;
        a[18] = b - 7;
        a[19] = c + 106;
        a[20] = 1;
        a[21] = b - 7;
        a[22] = c - 7;
        a[23] = 1;
        a[24] = b - 4;
        a[25] = c - 4;
        a[26] = 1;
        a[27] = b + 103;
        a[28] = c - 4;
        a[29] = 1;
        a[30] = b + 103;
        a[31] = c - 4;
        a[32] = 1;
        a[33] = b + 103;
        a[34] = c + 103;
        a[35] = 1;
        a[36] = b + 103;
        a[37] = c + 103;
        a[38] = 1;
        a[39] = b - 4;
        a[40] = c + 103;
        a[41] = 1;
        a[42] = b - 4;
        a[43] = c + 103;
        a[44] = 1;
        a[45] = b - 4;
        a[46] = c - 4;
        a[47] = 1;
        a[48] = b - 1;
        a[49] = c - 1;
        a[50] = 1;
        a[51] = b + 100;
        a[52] = c - 1;
        a[53] = 1;
        a[54] = b + 100;
        a[55] = c - 1;
        a[56] = 1;
        a[57] = b + 100;
        a[58] = c + 100;
        a[59] = 1;
        a[60] = b + 100;
        a[61] = c + 100;
        a[62] = 1;
        a[63] = b - 1;
        a[64] = c + 100;
        a[65] = 1;
        a[66] = b - 1;
        a[67] = c + 100;
        a[68] = 1;
        a[69] = b - 1;
        a[70] = c - 1;
        a[71] = 1;
    }

    public unsafe void putMsg(sbyte* s, int t)
    {
        J_String a = new J_String(s);
        putMsg(a, t);
    }

    /// <summary>
    /// Copies s into the message window and stores t in m_iMsgWait; paint shows the window while
    /// that is nonzero.
    /// </summary>
    public void putMsg(J_String s, int t)
    {
        J_String a = new J_String(s);
        TUWnd.setString(m_iWndMsg, 0, a);
        m_iMsgWait = t;
    }

    /// <summary>
    /// Traces and draws the rail plan toward the rail cursor without building anything.
    /// </summary>
    public void putPlan()
    {
        extendRail(TUJLib.getAngle360(m_swa[3] - m_iFY, m_swa[4] - m_iFX), 0);
    }

    /// <summary>
    /// Draws slots f..t of the 144-slot diagram, which is laid out as two rows of 72. A span
    /// crossing slot 72 is drawn as two pieces. Example 70..75: slots 70..71 on the first row and
    /// 0..3 on the second.
    /// </summary>
    public void putDiaData_plan(int y, int x, int f, int t)
    {
        if (f < 72 && t >= 72)
        {
            putDiaData_plan_main(y, x, f, 71);
            putDiaData_plan_main(y, x, 72, t);
        }
        else
        {
            putDiaData_plan_main(y, x, f, t);
        }
    }

    /// <summary>
    /// The second row lies 10 diagram cells lower. Each slot is m_iDiaSizeX wide and 3 cells tall,
    /// inset by a pixel.
    /// </summary>
    public void putDiaData_plan_main(int y, int x, int f, int t)
    {
        if (f >= 72)
        {
            f -= 72;
            t -= 72;
            y += m_iDiaSizeY * 10;
        }
        m_tug.m_g.fillRect(x + f * m_iDiaSizeX + 1, y + 1, m_iDiaSizeX * (t - f + 1) - 2, m_iDiaSizeY * 3 - 2);
    }

    public void putDiaGraduation()
    {
        int a, b;
        int c = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3;
        m_tug.setColor(16777215);
        int d;
        int f;
        for (f = 0; f < 2; f++)
        {
            b = TUWnd.m_iaY[m_iWndDiaM] + getFontSize() + m_iDiaSizeY + m_iDiaSizeY * f * 10;
            d = 0;
            while (d <= m_iDiaSizeY * 4)
            {
                m_tug.m_g.drawLine(c, b + d, c + m_iDiaSizeX * 72, b + d);
                d += m_iDiaSizeY * 4;
            }
            a = 0;
            while (a <= m_iDiaSizeX * 72)
            {
                m_tug.m_g.drawLine(c + a, b, c + a, b + m_iDiaSizeY * 4);
                if (a % (m_iDiaSizeX * 3 * 4) == 0)
                {
                    m_tug.m_g.drawLine(c + a + 1, b, c + a + 1, b + m_iDiaSizeY * 4);
                }
                a += m_iDiaSizeX * 3;
            }
        }
    }

    public void putDiaMain()
    {
        m_tug.setFont(m_fontS);
        TUWnd2.put(m_iWndDiaM);
        m_tug.setFont(getDJFont());
        putDiaGraduation();
    }

    /// <summary>
    /// Shows the diagram of the branch point at the cursor, whose 144 slots are stored packed in 18
    /// bytes and unpacked before drawing.
    /// </summary>
    public void putPointDia()
    {
        putDiaMain();
        putDiaData(toASBFromABit(Bunki.m_sbaDia, searchPointIndexM() * 18, 18), 0);
        if (m_bPointCmd != 0)
        {
            TUWnd2.put(m_iWndPointCmd);
        }
    }

    /// <summary>
    /// Shows the diagram of the platform at the cursor (144 bytes per platform) along with its
    /// station's state.
    /// </summary>
    public void putFormDia()
    {
        putDiaMain();
        putDiaData(Form.m_DD, searchFormIndex() * 144);
        putStationState(m_iWndStationNameS);
        if (m_bFormCmd != 0)
        {
            TUWnd2.put(m_iWndFormCmd);
            TUWnd2.put(m_iWndStationNameS);
            TUWnd2.put(m_iWndStationState);
        }
    }

    public void putStation()
    {
        putStationState(m_iWndStationName);
        TUWnd2.put(m_iWndStationName);
        TUWnd2.put(m_iWndStationState);
        TUWnd2.put(m_iWndStationCmd);
    }

    /// <summary>
    /// Returns 1 when pixel y, x lies inside the canvas.
    /// </summary>
    public byte isScreen(int y, int x)
    {
        byte a;
        if (y < 0)
        {
            a = 0;
        }
        else if (y >= getHeight())
        {
            a = 0;
        }
        else if (x < 0)
        {
            a = 0;
        }
        else if (x >= getWidth())
        {
            a = 0;
        }
        else
        {
            a = 1;
        }

        return a;
    }

    /// <summary>
    /// In 2D the rail is drawn now; in 3D its end points are stored for putMap3D to draw.
    /// </summary>
    public void putRail(int fy, int fx, int ty, int tx, int c)
    {
        if (m_sba[6] == 0)
        {
            putRail2D(fy, fx, ty, tx, c);
        }
        else
        {
            m_bPutRail3D = 1;
            m_iPutRailFY = fy;
            m_iPutRailFX = fx;
            m_iPutRailTY = ty;
            m_iPutRailTX = tx;
        }
    }

    /// <summary>
    /// Draws a rail as a coloured line at least 5 px wide (a third of a cell), with a black centre
    /// line at least 2 px wide (half of that).
    /// </summary>
    public void putRail2D(int fy, int fx, int ty, int tx, int c)
    {
        fy = getPYfromRY(fy);
        fx = getSXfromRX(fx);
        ty = getPYfromRY(ty);
        tx = getSXfromRX(tx);
        if (isScreen(fy, fx) == 0)
        {
            isScreen(ty, tx);
        }
        int a = m_iBlockSize / 3;
        m_tug.setColor(c);
        int b, d;
        d = ((5 > a) ? 5 : a);
        m_tug.drawLineD(fx, fy, tx, ty, d);
        m_tug.setColor(0);
        b = ((2 > a / 2) ? 2 : a / 2);
        m_tug.drawLineD(fx, fy, tx, ty, b);
    }

    public void putRail3D(int fy, int fx, int ty, int tx, int c)
    {
    }

    /// <summary>
    /// Centres the view on train m_iTrainIdx and puts both cursors on its cell, at 20 fine units
    /// per rail unit and 2000 per cell.
    /// </summary>
    public void setCursorTrain()
    {
        m_sdwa[12] = Train.getRCY(m_iTrainIdx) * 20;
        m_sdwa[13] = Train.getRCX(m_iTrainIdx) * 20;
        m_swa[5] = (short)Train.getRCY(m_iTrainIdx);
        m_swa[6] = (short)Train.getRCX(m_iTrainIdx);
        m_swa[1] = (short)(m_sdwa[12] / 2000);
        m_swa[2] = (short)(m_sdwa[13] / 2000);
    }

    /// <summary>
    /// Rebuilds the map index layer from the entity tables: building indexes, then station building
    /// indexes, then the platform index from Form.searchIndex for every track cell.
    /// </summary>
    public void setMapIdxAll()
    {
        int a;
        for (a = 0; a < Building.size(); a++)
        {
            if (Building.isValid(a) != 0)
            {
                setMapIdx(Building.m_my[a], Building.m_mx[a], a);
            }
        }
        for (a = 0; a < StBuild.size(); a++)
        {
            if (StBuild.isValid(a) != 0)
            {
                setMapIdx(StBuild.m_my[a], StBuild.m_mx[a], a);
            }
        }
        int b;
        int c;
        for (c = 0; c < 256; c++)
        {
            for (b = 0; b < 256; b++)
            {
                int d = getMapTyp(c, b);
                if (d == 4)
                {
                    setMapIdx(c, b, Form.searchIndex(c, b));
                }
            }
        }
    }

    /// <summary>
    /// Reads a zero-terminated string of at most 4096 bytes and returns its length without the
    /// terminator; a read error ends it quietly.
    /// </summary>
    public int readDIS(DataInputStream dis, J_String s)
    {
        int a;
        sbyte[] b = new sbyte[4096];
        a = 0;
        try
        {
            for (a = 0; a < b.Length; a++)
            {
                b[a] = dis.readByte();
                if (b[a] == 0)
                {
                    break;
                }
            }
            s = new J_String(b, 0, a);
        }
        catch (System.Exception)
        {
        }
        return a;
    }

    /// <summary>
    /// Fills the whole array from the stream; on a read error the rest keeps its old values.
    /// </summary>
    public void readDIS(DataInputStream dis, long[] v)
    {
        try
        {
            int a;
            for (a = 0; a < v.Length; a++)
            {
                v[a] = dis.readLong();
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void readDIS(DataInputStream dis, int[] v)
    {
        try
        {
            int a;
            for (a = 0; a < v.Length; a++)
            {
                v[a] = dis.readInt();
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void readDIS(DataInputStream dis, short[] v)
    {
        try
        {
            int a;
            for (a = 0; a < v.Length; a++)
            {
                v[a] = dis.readShort();
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void readDIS(DataInputStream dis, sbyte[] v)
    {
        try
        {
            int a;
            for (a = 0; a < v.Length; a++)
            {
                v[a] = dis.readByte();
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Reads a length prefix in bytes, reallocates the array when its element count differs, and
    /// fills it. Example: prefix 40 into a long[] gives 5 elements. Callers must keep the returned
    /// array, since it may be new.
    /// </summary>
    public long[] readDISAry(DataInputStream dis, long[] v)
    {
        int a = dis.readInt();
        if (a / 8 != v.Length)
        {
            v = new long[a / 8];
        }

        readDIS(dis, v);
        return v;
    }

    public int[] readDISAry(DataInputStream dis, int[] v)
    {
        int a = dis.readInt();
        if (a / 4 != v.Length)
        {
            v = new int[a / 4];
        }

        readDIS(dis, v);
        return v;
    }

    public short[] readDISAry(DataInputStream dis, short[] v)
    {
        int a = dis.readInt();
        if (a / 2 != v.Length)
        {
            v = new short[a / 2];
        }

        readDIS(dis, v);
        return v;
    }

    public sbyte[] readDISAry(DataInputStream dis, sbyte[] v)
    {
        int a = dis.readInt();
        if (a != v.Length)
        {
            v = new sbyte[a];
        }

        readDIS(dis, v);
        return v;
    }

    /// <summary>
    /// Clears track at the cursor cell: its platform first, then branch points, then the rail,
    /// whose Rail.remove result goes to Train.setNonPlacement_Rail. The cell is left as owned land.
    /// Costs 100 and autosaves.
    /// </summary>
    public void removeRail()
    {
        removeForm();
        Bunki.removeM(m_swa[1], m_swa[2]);
        Train.setNonPlacement_Rail(Rail.remove(m_swa[1], m_swa[2]));
        setMapTyp(m_swa[1], m_swa[2], 0);
        addFund(-100L);
        saveAuto();
    }

    /// <summary>
    /// Removes the platform at the cursor if Station.removeForm finds one, turning the cell back
    /// into plain track (index -1), for 1000.
    /// </summary>
    public void removeForm()
    {
        if (Station.removeForm(m_swa[1], m_swa[2]) == 0)
        {
            return;
        }
        setMapTyp(m_swa[1], m_swa[2], 4, -1);
        addFund(-1000L);
    }

    /// <summary>
    /// Removes the station building at the cursor, leaving owned land, for 1000.
    /// </summary>
    public void removeStBuild()
    {
        Station.removeStBuild(m_swa[1], m_swa[2]);
        setMapTyp(m_swa[1], m_swa[2], 0);
        addFund(-1000L);
    }

    /// <summary>
    /// Hourly decay for each building cell. Its load falls by 1/64 plus 4, not below 0, and a
    /// positive m_out falls by 1/8 plus 8, not below 0. When m_out is not positive and nt is 0, the
    /// building becomes type 1 if RND_get(30000) is below -m_out. Example: load 100 becomes 95, and
    /// m_out 40 becomes 27.
    /// </summary>
    public void renewPassenger(int nt)
    {
        int a;
        int b;
        for (a = 0; a < 256; a++)
        {
            for (b = 0; b < 256; b++)
            {
                int c = getMapTyp(a, b);
                int d = -1;
                if (c >= 9 && c <= 20)
                {
                    d = c - 9;
                }
                if (c >= 21 && c <= 32)
                {
                    d = c - 21;
                }
                if (d == -1)
                {
                    continue;
                }
                addBuildingIn(a, b, -getBuildingIn(a, b) / 64 - 4);
                if (getBuildingIn(a, b) < 0)
                {
                    setBuildingIn(a, b, 0);
                }
                if (getBuildingOut(a, b) > 0)
                {
                    addBuildingOut(a, b, -getBuildingOut(a, b) / 8 - 8);
                }
                else if (nt == 0 && RND_get(30000) < -getBuildingOut(a, b))
                {
                    setMapTyp(a, b, 1);
                }
            }
        }
    }

    /// <summary>
    /// Calls saveGame(2, 0) when autosave (m_sba[5]) is on and the clock has moved since the last
    /// save; otherwise returns 0.
    /// </summary>
    public byte saveAuto()
    {
        byte a;
        if (m_sba[5] == 0)
        {
            a = 0;
            return a;
        }
        if (m_lSaveDT == m_la[0])
        {
            a = 0;
            return a;
        }

        a = saveGame(2, 0);
        return a;
    }

    /// <summary>
    /// Sends the request, reads up to 1024 bytes of the reply and drops them; the stream and the
    /// connection are closed even on error.
    /// </summary>
    public void saveGameNet_read_close(HttpConnection hc)
    {
        InputStream a;
        sbyte[] b;
        hc.connect();
        b = new sbyte[1024];
        a = hc.openInputStream();
        try
        {
            a.read(b);
        }
        finally
        {
            a.close();
            hc.close();
        }
    }

    /// <summary>
    /// Reads one save record in the order SPWrite writes it: the name, then each array the template
    /// mtp has. Returns the bytes used: the name plus its terminator, plus mtp.size(), plus 4.
    /// </summary>
    public int SPRead(DataInputStream dis, MTP mtp)
    {
        int a;
        J_String b = null;
        a = readDIS(dis, b) + 1;
        if (mtp.sb != null)
        {
            mtp.sb = readDISAry(dis, mtp.sb);
        }
        if (mtp.sw != null)
        {
            mtp.sw = readDISAry(dis, mtp.sw);
        }
        if (mtp.sdw != null)
        {
            mtp.sdw = readDISAry(dis, mtp.sdw);
        }
        if (mtp.sqw != null)
        {
            mtp.sqw = readDISAry(dis, mtp.sqw);
        }
        int c = a + mtp.size() + 4;
        return c;
    }

    /// <summary>
    /// Writes a record: the name with its terminator, then each non-null array with its byte-length
    /// prefix. The order must match SPRead.
    /// </summary>
    public void SPWrite(DataOutputStream dos, MTP mtp)
    {
        writeDOS(dos, mtp.m_sName);
        if (mtp.sb != null)
        {
            writeDOSAry(dos, mtp.sb);
        }
        if (mtp.sw != null)
        {
            writeDOSAry(dos, mtp.sw);
        }
        if (mtp.sdw != null)
        {
            writeDOSAry(dos, mtp.sdw);
        }
        if (mtp.sqw != null)
        {
            writeDOSAry(dos, mtp.sqw);
        }
    }

    /// <summary>
    /// Binds the 56 loaded records to the game arrays by position, so the record order is fixed and
    /// must match the save list.
    /// </summary>
    public void setSaveAry(MTP[] mtpa)
    {
        m_sba = mtpa[0].sb;
        m_swa = mtpa[1].sw;
        m_sdwa = mtpa[2].sdw;
        m_la = mtpa[3].sqw;
        m_sbaMapTyp = mtpa[4].sb;
        m_sbaMapVal = mtpa[5].sb;
        Bunki.m_sbaDia = mtpa[6].sb;
        Bunki.m_y = mtpa[7].sw;
        Bunki.m_x = mtpa[8].sw;
        Bunki.m_my = mtpa[9].sw;
        Bunki.m_mx = mtpa[10].sw;
        RndMap = mtpa[11].sw;
        Station.m_Y = mtpa[12].sw;
        Station.m_X = mtpa[13].sw;
        Station.m_PDH = mtpa[14].sdw;
        Station.m_PDO = mtpa[15].sdw;
        Station.m_PLM = mtpa[16].sdw;
        Station.m_PTM = mtpa[17].sdw;
        Station.m_aSS = mtpa[18].sb;
        Station.m_sName = mtpa[19].sb;
        Train.m_n = mtpa[20].sw;
        Train.m_aRN = mtpa[21].sw;
        Train.m_aRP = mtpa[22].sqw;
        Train.m_NF = mtpa[23].sw;
        Train.m_NP = mtpa[24].sqw;
        Train.m_aPaH = mtpa[25].sw;
        Train.m_aPaO = mtpa[26].sw;
        Train.m_SP = mtpa[27].sdw;
        Train.m_Typ = mtpa[28].sb;
        Train.m_Clr = mtpa[29].sdw;
        Train.m_IncomeD = mtpa[30].sqw;
        Train.m_IncomeM = mtpa[31].sqw;
        Train.m_IncomeY = mtpa[32].sqw;
        Train.m_aMY = mtpa[33].sdw;
        Train.m_aMX = mtpa[34].sdw;
        Train.m_aRY = mtpa[35].sdw;
        Train.m_aRX = mtpa[36].sdw;
        BuyTrainClr = mtpa[37].sdw;
        Rail.m_iFY = mtpa[38].sw;
        Rail.m_iFX = mtpa[39].sw;
        Rail.m_iTY = mtpa[40].sw;
        Rail.m_iTX = mtpa[41].sw;
        Form.m_st = mtpa[42].sw;
        Form.m_rail = mtpa[43].sw;
        Form.m_rp = mtpa[44].sqw;
        Form.m_DD = mtpa[45].sb;
        Form.m_my = mtpa[46].sw;
        Form.m_mx = mtpa[47].sw;
        StBuild.m_st = mtpa[48].sw;
        StBuild.m_my = mtpa[49].sw;
        StBuild.m_mx = mtpa[50].sw;
        Building.m_type = mtpa[51].sb;
        Building.m_my = mtpa[52].sw;
        Building.m_mx = mtpa[53].sw;
        Building.m_in = mtpa[54].sb;
        Building.m_out = mtpa[55].sb;
    }

    /// <summary>
    /// Boards passengers onto train n at its station; a missing free slot or station ends it.
    /// Capacity r is 255 minus getTakeP, in sixteenths. Groups 0 and 1 are drawn alternately from
    /// cells in rings of Manhattan radius 1..15 around the station. A cell offering more than the
    /// room left fills it and ends that ring. Counts are stored divided by 16. Example: getTakeP 55
    /// gives 3200 sixteenths, at most 200 people.
    /// </summary>
    public void takeTrain(int n)
    {
        int a, b, c, d, f, g;
        int h = Train.searchTakeIndex(n);
        if (h == -1)
        {
            return;
        }
        int i, l, m, p;
        // Shift binds looser than minus, so this is (255 - getTakeP) << 4.
        int r = 255 - Train.getTakeP(n) << 4;
        h += n * 16;
        p = Train.searchStIndex(n);
        if (p == -1)
        {
            return;
        }
        m = Station.m_Y[p];
        l = Station.m_X[p];
        Station.m_aSS[h] = (sbyte)p;
        b = 0;
        a = 0;
        for (f = 1; f < 16; f++)
        {
            for (g = -f; g <= f; g++)
            {
                i = abs(g) - f;
                d = takeTrain_main(m + g, l + i, f, 0);
                c = r - b - a;
                if (c < d)
                {
                    a += c;
                    break;
                }
                else
                {
                    a += d;
                    d = takeTrain_main(m + g, l + i, f, 1);
                    c = r - b - a;
                    if (c < d)
                    {
                        b += c;
                        break;
                    }
                    else
                    {
                        b += d;
                        if (i == 0)
                        {
                            continue;
                        }
                        d = takeTrain_main(m + g, l - i, f, 0);
                        c = r - b - a;
                        if (c < d)
                        {
                            a += c;
                            break;
                        }
                        else
                        {
                            a += d;
                            d = takeTrain_main(m + g, l - i, f, 1);
                            c = r - b - a;
                            if (c < d)
                            {
                                b += c;
                                break;
                            }
                            else
                            {
                                b += d;
                            }
                        }
                    }
                }
            }
        }
        Train.m_aPaH[h] = (short)(a >> 4);
        Train.m_aPaO[h] = (short)(b >> 4);
    }

    /// <summary>
    /// Writes the bytes of s followed by a zero terminator, which readDIS stops at.
    /// </summary>
    public void writeDOS(DataOutputStream dos, J_String s)
    {
        writeDOS(dos, s.getBytes());
        dos.writeByte(0);
    }

    public void writeDOS(DataOutputStream dos, long[] dt)
    {
        int a;
        for (a = 0; a < dt.Length; a++)
        {
            dos.writeLong(dt[a]);
        }
    }

    public void writeDOS(DataOutputStream dos, int[] dt)
    {
        int a;
        for (a = 0; a < dt.Length; a++)
        {
            dos.writeInt(dt[a]);
        }
    }

    public void writeDOS(DataOutputStream dos, short[] dt)
    {
        int a;
        for (a = 0; a < dt.Length; a++)
        {
            dos.writeShort(dt[a]);
        }
    }

    public void writeDOS(DataOutputStream dos, sbyte[] dt)
    {
        int a;
        for (a = 0; a < dt.Length; a++)
        {
            dos.writeByte(dt[a]);
        }
    }

    /// <summary>
    /// Writes a byte-length prefix and then the elements; readDISAry divides the prefix by the
    /// element size.
    /// </summary>
    public void writeDOSAry(DataOutputStream dos, long[] dt)
    {
        dos.writeInt(dt.Length * 8);
        writeDOS(dos, dt);
    }

    public void writeDOSAry(DataOutputStream dos, int[] dt)
    {
        dos.writeInt(dt.Length * 4);
        writeDOS(dos, dt);
    }

    public void writeDOSAry(DataOutputStream dos, short[] dt)
    {
        dos.writeInt(dt.Length * 2);
        writeDOS(dos, dt);
    }

    public void writeDOSAry(DataOutputStream dos, sbyte[] dt)
    {
        dos.writeInt(dt.Length);
        writeDOS(dos, dt);
    }

    public int searchPointIndexM()
    {
        int a = Bunki.searchIndexM(m_swa[1], m_swa[2]);
        return a;
    }

    public int searchPointIndexR(int[] yx)
    {
        int a = Bunki.searchIndex(getMYfromRY(yx[0]), getMXfromRX(yx[1]));
        return a;
    }

    public int searchFormIndex()
    {
        int a = Form.searchIndex(m_swa[1], m_swa[2]);
        return a;
    }

    public int searchStationIndex(int y, int x)
    {
        int a = Station.searchIndex(y, x);
        return a;
    }

    public int searchStationIndex()
    {
        int a = searchStationIndex(m_swa[1], m_swa[2]);
        return a;
    }

    public int searchStIndex()
    {
        int a = Station.searchStIndex(m_swa[1], m_swa[2]);
        return a;
    }

    /// <summary>
    /// Adds l to the fund m_la[1]. Spending goes into the three counters m_sdwa[6..8] as a positive
    /// amount, and income goes into m_sdwa[0..2]. Example: addFund(-5000) adds 5000 to each of
    /// m_sdwa[6..8].
    /// </summary>
    public void addFund(long l)
    {
        if (l < 0L)
        {
            m_sdwa[6] = (int)(m_sdwa[6] - l);
            m_sdwa[7] = (int)(m_sdwa[7] - l);
            m_sdwa[8] = (int)(m_sdwa[8] - l);
        }
        else
        {
            m_sdwa[0] = (int)(m_sdwa[0] + l);
            m_sdwa[1] = (int)(m_sdwa[1] + l);
            m_sdwa[2] = (int)(m_sdwa[2] + l);
        }
        setFund(m_la[1] + l);
    }

    public void setFund(long l)
    {
        m_la[1] = l;
        setFund();
    }

    /// <summary>
    /// Sets a cell's type and index and updates its 3D model; off-map cells are ignored. The
    /// three-argument form stores index 0.
    /// </summary>
    public void setMapTyp(int y, int x, int t, int p)
    {
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            return;
        }
        m_sbaMapTyp[y * 256 + x] = (sbyte)t;
        m_sdwaMapIdx[y * 256 + x] = p;
        setMapTyp3D(y, x);
    }

    public void setMapTyp(int y, int x, int t)
    {
        setMapTyp(y, x, t, 0);
    }

    public void addBuildingIn(int y, int x, int a)
    {
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            return;
        }
        Building.m_in[m_sdwaMapIdx[y * 256 + x]] = (sbyte)(Building.m_in[m_sdwaMapIdx[y * 256 + x]] + a);
    }

    /// <summary>
    /// Adds p to the building's m_out, clamped at 0.
    /// </summary>
    public void addBuildingOut(int y, int x, int p)
    {
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            return;
        }
        int a = m_sdwaMapIdx[y * 256 + x];
        Building.m_out[a] = (sbyte)(Building.m_out[a] + p);
        if (Building.m_out[a] < 0)
        {
            Building.m_out[a] = 0;
        }
    }

    public void setBuildingIn(int y, int x, int p)
    {
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            return;
        }
        Building.m_in[m_sdwaMapIdx[y * 256 + x]] = (sbyte)p;
    }

    public void setMapIdx(int y, int x, int p)
    {
        if (y < 0 || y >= 256 || x < 0 || x >= 256)
        {
            return;
        }
        m_sdwaMapIdx[y * 256 + x] = p;
    }

    public void addMapVal(int yx, int a)
    {
        setMapVal(yx, m_sbaMapVal[yx] + a);
    }

    /// <summary>
    /// For owned, station and track cells, the asset total follows the land value: the old value's
    /// price is removed before the new one's is added. This must run before the array is written.
    /// Example: value 8 to 9 moves the price from 128 to 139, so assets rise by 11.
    /// </summary>
    public void setMapVal(int yx, int p)
    {
        int a, b;
        int c = yx / 256;
        b = yx % 256;
        a = getMapTyp(c, b);
        if (a == 0 || a == 8 || a == 4)
        {
            m_la[3] -= getLandValue(c, b);
            m_la[3] += getLandValue(p);
        }
        m_sbaMapVal[yx] = (sbyte)p;
    }

    /// <summary>
    /// Sets the colour of the first five faces of the train model before each train is drawn.
    /// </summary>
    public void setPrimitiveTrainClr(int c)
    {
        int[] a = m_prTrain.getColorArray();
        a[4] = c;
        a[3] = c;
        a[2] = c;
        a[1] = c;
        a[0] = c;
    }

    /// <summary>
    /// Moves the rail cursor to the corner of the cursor cell.
    /// </summary>
    public void setRYXfromAYX()
    {
        m_swa[3] = getRYfromMY(m_swa[1]);
        m_swa[4] = getRXfromMX(m_swa[2]);
    }

    /// <summary>
    /// Opens the yes/no dialog with focus on the buttons and the first button selected.
    /// </summary>
    public void startWndYesNo()
    {
        m_bYesNo = 1;
        TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
        m_iYesNoY = 0;
        TUWnd.swapTextColor(m_iWndYesNo, 0);
    }

    /// <summary>
    /// Centres the 2D view on the corner of the cursor cell.
    /// </summary>
    public void to2D()
    {
        if (m_sba[6] == 0)
        {
            return;
        }

        m_sba[6] = 0;
        m_swa[5] = (short)(m_swa[1] * 100);
        m_swa[6] = (short)(m_swa[2] * 100);
    }

    /// <summary>
    /// The fine 3D position starts at the centre of the cursor cell: 2000 units per cell plus 1000.
    /// </summary>
    public void to3D()
    {
        m_sba[6] = 1;
        m_sdwa[12] = m_swa[1] * 2000 + 1000;
        m_sdwa[13] = m_swa[2] * 2000 + 1000;
    }

    public void change3D()
    {
        if (m_sba[6] == 0)
        {
            to3D();
        }
        else
        {
            to2D();
        }
        repaint();
    }

    /// <summary>
    /// Next set bit of d after v among the 8, wrapping around. d needs one of its low 8 bits set,
    /// or the loop does not end. Example: d 18 (bits 1 and 4) with v 4 gives 1.
    /// </summary>
    public int nextVector(int d, int v)
    {
        do
        {
            v++;
            if (v == 8)
            {
                v = 0;
            }
        }
        while ((1 << v & d) == 0);

        return v;
    }

    /// <summary>
    /// Keypad masks filled by initKey, one per key index.
    /// </summary>
    public static int[] m_iaKA = new int[19];
    /// <summary>
    /// Per-key state 0..3 set by m_scanKey.
    /// </summary>
    public static sbyte[] m_sbaKey = new sbyte[19];
    /// <summary>
    /// Per-key timer in ms: held time when positive, released time when negative.
    /// </summary>
    public static short[] m_swaKey = new short[19];
    public static readonly J_String m_sIME = new J_String();
    public J_String m_sNickName;
    /// <summary>
    /// Direction 0..15 of the branch arrow, or -1 when none is shown.
    /// </summary>
    public int m_iArrow;
    public int m_bCmd;
    public int m_bCRail;
    public int m_bCStation;
    public int m_bCTrain;
    public int m_bCTochi;
    public int m_bCFunc;
    public int m_bCFCPut;
    public int m_bCFCBalance;
    public int m_bCFCRRate;
    public int m_bCFCFont;
    public int m_bCFCEtc;
    public DJFont m_fontM;
    public DJFont m_fontS;
    public DJFont m_fontT;
    public int m_iCmdNow;
    public int m_bCursorM;
    public int m_bCursorR;
    public int m_iYesNoY;
    public int m_iSubCmdPos;
    /// <summary>
    /// Cost last totalled by extendRail or selectRegion and paid by their callers.
    /// </summary>
    public long m_sqwCost;
    /// <summary>
    /// Rail plan start in rail units; -1 means no plan.
    /// </summary>
    public int m_iFY;
    public int m_iFX;
    /// <summary>
    /// putMap3D draws the rail plan when this is 0 and the selected region otherwise.
    /// </summary>
    public int m_iFT;
    public int m_iSY;
    public int m_iDia;
    public int m_bPointDia;
    public int m_bPointCmd;
    public int m_bFormDia;
    public int m_bFormCmd;
    public int m_bStation;
    public int m_bTrainCmd;
    public int m_bBuyTrain;
    public int m_bYesNo;
    public int m_bDblClk;
    /// <summary>
    /// Diagram cursor slot; m_iDiaPF is its lower limit (-1 for none) and m_iDiaPS its step.
    /// </summary>
    public int m_iDiaPos;
    public int m_iDiaPF;
    public int m_iDiaPS;
    public int m_bDiaC;
    /// <summary>
    /// Train shown in the state window, or -1 for none.
    /// </summary>
    public int m_iTrainIdx;
    public int m_bTrainLock;
    /// <summary>
    /// Highlighted visible row and scroll offset of the train list.
    /// </summary>
    public int m_iTrainC;
    public int m_iTrainS;
    public int m_bTrain;
    public uint m_dwCount;
    public int m_iBeforeHour;
    public int m_iBeforeDay;
    public int m_iBeforeMonth;
    public int m_iBeforeYear;
    /// <summary>
    /// Train type 0..24 and colour channel 0..3 in the purchase dialog.
    /// </summary>
    public int m_iBuyTrain;
    public int m_iBuyTrainClr;
    /// <summary>
    /// Time of the last display refresh, advanced by paint.
    /// </summary>
    public uint m_dwLastRefresh;
    /// <summary>
    /// Clock value at the last save.
    /// </summary>
    public long m_lSaveDT;
    public int m_iNextCount;
    public int m_iScanKeyCount;
    public byte m_bPutMap;
    public byte m_bPutRail3D;
    /// <summary>
    /// Planned rail end points stored by putRail for the 3D view.
    /// </summary>
    public int m_iPutRailFY;
    public int m_iPutRailFX;
    public int m_iPutRailTY;
    public int m_iPutRailTX;
    public int m_bPutSketch;
    /// <summary>
    /// Cells selected in 3D, one byte per cell, 1 when selected.
    /// </summary>
    public sbyte[] m_sbaSelectRegion;
    public Transform m_trans;
    public Primitive m_prCursorA;
    public Primitive m_prCursorW;
    public Group m_grCursor;
    public Primitive m_prArrow;
    public Primitive m_prSelectRegion;
    public Primitive m_prSea;
    public Primitive m_prPlatform;
    public Primitive m_prStBuild;
    public Primitive m_prTrain;
    public Primitive m_prRail;
    public Primitive[] m_praGround;
    public Primitive[] m_praBuilding;
    public Group[] m_graBuilding;
    public int m_iMouseY;
    public int m_iMouseX;
    /// <summary>
    /// Left button state: -1 after release, above 1 while dragging. m_iMouseLY/LX is where it was
    /// pressed, and m_iMouseLRCY/LRCX is the view centre at that moment.
    /// </summary>
    public int m_iMouseL;
    public int m_iMouseLY;
    public int m_iMouseLX;
    public int m_iMouseLRCY;
    public int m_iMouseLRCX;
    public int m_iMouseR;
    /// <summary>
    /// Wheel notches waiting; checkWndKey uses them all at once.
    /// </summary>
    public int m_iMouseWheel;
    public int m_bMouseMove;
    /// <summary>
    /// Set once a left click has been used, so isMouseClickL stops reporting it.
    /// </summary>
    public int m_bMouseClick;
    public int m_bCursorMap;
    public unsafe HBITMAP__* m_hBMP;
    public int m_iBMPWidth;
    public int m_iBMPHeight;
    /// <summary>
    /// Pixels per map cell on screen.
    /// </summary>
    public int m_iBlockSize;
    public int m_iDiaSizeY;
    public int m_iDiaSizeX;
    /// <summary>
    /// Saved byte settings: [2] stops time when positive, [4] places the fund window, [5] enables
    /// autosave, [6] selects the 3D view, [13] sets the refresh rate and [14] the font.
    /// </summary>
    public sbyte[] m_sba;
    /// <summary>
    /// Saved shorts: [0] zoom, [1] and [2] the cursor cell y and x, [3] and [4] the rail cursor in
    /// rail units, [5] and [6] the 2D view centre.
    /// </summary>
    public short[] m_swa;
    /// <summary>
    /// Saved ints: [0..2] income counters, [6..8] spending counters, [12] and [13] the fine 3D
    /// position, [14] the develop phase.
    /// </summary>
    public int[] m_sdwa;
    /// <summary>
    /// Saved longs: [0] the clock in ms, [1] the fund, [2] running cost, [3] assets, and [4] the
    /// value paint compares funds plus assets with.
    /// </summary>
    public long[] m_la;
    /// <summary>
    /// Map layers with one entry per cell at y*256+x: type, entity index and land value.
    /// </summary>
    public sbyte[] m_sbaMapTyp;
    public int[] m_sdwaMapIdx;
    public sbyte[] m_sbaMapVal;
    /// <summary>
    /// Permutation of 0..63 that orders develop's cell visits.
    /// </summary>
    public short[] RndMap;
    /// <summary>
    /// Colour for each train type in the purchase dialog.
    /// </summary>
    public int[] BuyTrainClr;
    public sbyte[] LoginID;
    public sbyte[] LoginPass;
    public sbyte[] Plugin;
    public sbyte m_sbVer;
}
