/// <summary>
/// Owned trains. Train n runs on rail m_aRN[n*2] at m_aRP[n*2], in train units from the rail's F
/// end (MainCanvas.getUfR), towards its T end when m_aRN[n*2+1] is 0 and its F end when 1;
/// m_aRN[n*2] is -1 for a train not placed and -2 for a free slot. m_SP is the speed in train units
/// per game ms, or while the train stands at a platform the negative ms left there. m_NF is the
/// platform it stands or last stood at. m_aRY, m_aRX are the rail points of its head [n*2] and tail
/// [n*2+1], m_aMY, m_aMX their tiles. Each train has 16 passenger slots: m_aPaH riders from houses,
/// m_aPaO from offices, Station.m_aSS where they boarded. m_NP and m_aRP[n*2+1] are not used.
/// </summary>
internal static class Train
{
    /// <summary>
    /// Game ms a train stands at a platform.
    /// </summary>
    public const int DWELL = 300000;

    /// <summary>
    /// Drawn length of a train in rail units.
    /// </summary>
    public const int LEN = 80;

    public static short[] m_n = new short[0], m_aRN = new short[0], m_NF = new short[0], m_aPaH = new short[0], m_aPaO = new short[0];
    public static long[] m_aRP = new long[0], m_NP = new long[0], m_IncomeD = new long[0], m_IncomeM = new long[0], m_IncomeY = new long[0];
    public static int[] m_SP = new int[0], m_Clr = new int[0], m_aMY = new int[0], m_aMX = new int[0], m_aRY = new int[0], m_aRX = new int[0];
    public static sbyte[] m_Typ = new sbyte[0];

    public static int size() => m_n.Length;

    public static void resize(int n)
    {
        m_n = TUJLib.arrayresize(m_n, n);
        m_aRN = TUJLib.arrayresize(m_aRN, n * 2);
        m_aRP = TUJLib.arrayresize(m_aRP, n * 2);
        m_NF = TUJLib.arrayresize(m_NF, n);
        m_NP = TUJLib.arrayresize(m_NP, n);
        m_aPaH = TUJLib.arrayresize(m_aPaH, n * 16);
        m_aPaO = TUJLib.arrayresize(m_aPaO, n * 16);
        m_SP = TUJLib.arrayresize(m_SP, n);
        m_Typ = TUJLib.arrayresize(m_Typ, n);
        m_Clr = TUJLib.arrayresize(m_Clr, n);
        m_IncomeD = TUJLib.arrayresize(m_IncomeD, n);
        m_IncomeM = TUJLib.arrayresize(m_IncomeM, n);
        m_IncomeY = TUJLib.arrayresize(m_IncomeY, n);
        m_aMY = TUJLib.arrayresize(m_aMY, n * 2);
        m_aMX = TUJLib.arrayresize(m_aMX, n * 2);
        m_aRY = TUJLib.arrayresize(m_aRY, n * 2);
        m_aRX = TUJLib.arrayresize(m_aRX, n * 2);
        Station.m_aSS = TUJLib.arrayresize(Station.m_aSS, n * 16);
    }

    public static byte isArrange(int n) => (byte)(m_aRN[n * 2] >= 0 ? 1 : 0);

    /// <summary>
    /// Top speed of type t in km/h: 60 for type 0 and 10 more for each type up.
    /// </summary>
    public static int getSpeedOfType(int t) => 60 + t * 10;

    public static int getMaxSP_km(int n) => getSpeedOfType(m_Typ[n]);

    /// <summary>
    /// Top speed in train units per game ms, 2000 for each km/h: at 60 km/h a train crosses a tile
    /// in 4 game minutes, two and a half tiles a second on the screen.
    /// </summary>
    public static int getMaxSP_um(int n) => getMaxSP_km(n) * 2000;

    /// <summary>
    /// Reaches the top speed in one game minute.
    /// </summary>
    public static int getAcceleration(int n) => getMaxSP_um(n) / 60000;

    /// <summary>
    /// Length of rail r in train units.
    /// </summary>
    public static long length(int r) => TUJLib.getLength(Rail.m_iFY[r], Rail.m_iFX[r], Rail.m_iTY[r], Rail.m_iTX[r]) * Rail.U_PER_R;

    /// <summary>
    /// Runs train n u on; 1 when it arrives at a platform.
    /// </summary>
    public static byte advance(int n, long u)
    {
        walk(n, u, 1);
        return (byte)(m_SP[n] < 0 ? 1 : 0);
    }

    /// <summary>
    /// Train n's stop is over (m_SP is 0) at t (MainCanvas.getDiaRecordTime): it sets off from speed
    /// 0. The time is for the platform timetables.
    /// </summary>
    public static void leave(int n, int t)
    {
    }

    /// <summary>
    /// Shortens a step of ms so that it ends when the first train arrives at a platform or a dead
    /// end, or its stop is over (m_SP up to exactly 0).
    /// </summary>
    public static int researchNextCount(int ms)
    {
        int a, g, h;
        long b, c;
        for (a = 0; a < size(); a++)
        {
            if (isArrange(a) == 0)
            {
                continue;
            }
            g = m_SP[a];
            if (g < 0)
            {
                ms = System.Math.Min(ms, -g);
                continue;
            }
            // As MainCanvas.advanceTrain_nextCount runs it: the first whole ms at which the way
            // run reaches b.
            h = g < getMaxSP_um(a) ? getAcceleration(a) : 0;
            b = walk(a, (long)g * ms + (long)h * ms * ms / 2L, 0);
            c = h == 0 ? (b + g - 1) / g : (long)((System.Math.Sqrt((double)g * g + 2.0 * h * b) - g) / h);
            while (g * c + h * c * c / 2L < b)
            {
                c++;
            }
            ms = (int)System.Math.Min(ms, System.Math.Max(1L, c));
        }
        return ms;
    }

    /// <summary>
    /// First free passenger slot (0..15) of train n, or -1.
    /// </summary>
    public static int searchTakeIndex(int n)
    {
        int a;
        for (a = 0; a < 16 && m_aPaH[n * 16 + a] + m_aPaO[n * 16 + a] > 0; a++)
        {
        }
        return a == 16 ? -1 : a;
    }

    /// <summary>
    /// Station of the platform train n stands or last stood at, or -1.
    /// </summary>
    public static int searchStIndex(int n) => m_NF[n] >= 0 && Form.isValid(m_NF[n]) != 0 ? Form.m_st[m_NF[n]] : -1;

    /// <summary>
    /// Passengers aboard train n.
    /// </summary>
    public static int getTakeP(int n)
    {
        int a, b = 0;
        for (a = n * 16; a < n * 16 + 16; a++)
        {
            b += m_aPaH[a] + m_aPaO[a];
        }
        return b;
    }

    /// <summary>
    /// Tile of train n's head (e 0) or tail (e 1).
    /// </summary>
    public static int getMY(int n, int e) => m_aMY[n * 2 + e];

    public static int getMX(int n, int e) => m_aMX[n * 2 + e];

    /// <summary>
    /// Rail point of train n's middle.
    /// </summary>
    public static int getRCY(int n) => (m_aRY[n * 2] + m_aRY[n * 2 + 1]) / 2;

    public static int getRCX(int n) => (m_aRX[n * 2] + m_aRX[n * 2 + 1]) / 2;

    /// <summary>
    /// {y, x} of the way train n heads.
    /// </summary>
    public static int[] getVector(int n)
    {
        int a = m_aRN[n * 2], b = 1 - m_aRN[n * 2 + 1] * 2;
        return new[] { (Rail.m_iTY[a] - Rail.m_iFY[a]) * b, (Rail.m_iTX[a] - Rail.m_iFX[a]) * b };
    }

    /// <summary>
    /// Trains on the removed rails r are no longer placed.
    /// </summary>
    public static void setNonPlacement_Rail(int[] r)
    {
        for (int a = 0; a < size(); a++)
        {
            if (System.Array.IndexOf(r, m_aRN[a * 2]) != -1)
            {
                m_aRN[a * 2] = -1;
                m_SP[a] = 0;
            }
        }
    }

    /// <summary>
    /// Rail r has been cut short and rail s goes on from its new end (Rail.division): trains past
    /// the cut move onto s.
    /// </summary>
    public static void division(int r, int s)
    {
        long a = length(r);
        for (int b = 0; b < size(); b++)
        {
            if (m_aRN[b * 2] == r && m_aRP[b * 2] > a)
            {
                m_aRN[b * 2] = (short)s;
                m_aRP[b * 2] = System.Math.Min(m_aRP[b * 2] - a, length(s));
            }
        }
    }

    /// <summary>
    /// Places train n, standing, in the middle of tile (my, mx) on the rail there that runs in
    /// direction v (of 16, see MainCanvas.getVX) one way or the other, heading v. 0 when none does.
    /// </summary>
    public static byte place(int n, int my, int mx, int v)
    {
        byte a = 0;
        for (int b = 0; b < Rail.size() && a == 0; b++)
        {
            int c = Rail.isValid(b) != 0 ? Rail.getStep(b, my, mx) : -1, d = TUJLib.getAngle16from360(Rail.getAngle360(b));
            if (c != -1 && (d == v || (d + 8) % 16 == v))
            {
                m_aRN[n * 2] = (short)b;
                m_aRN[n * 2 + 1] = (short)(d == v ? 0 : 1);
                m_aRP[n * 2] = length(b) * (c * 2 + 1) / (Rail.steps(b) * 2);
                m_SP[n] = 0;
                m_NF[n] = -1;
                setPos(n);
                a = 1;
            }
        }
        return a;
    }

    /// <summary>
    /// Runs train n up to u on along the track, no further than the first platform it stops at or a
    /// dead end, and returns the way run. With s 0 it only measures; with s 1 the train moves: at a
    /// platform it stands DWELL ms, at a dead end it turns back from speed 0.
    /// </summary>
    static long walk(int n, long u, int s)
    {
        int r = m_aRN[n * 2], d = m_aRN[n * 2 + 1], a, f = -1, e = 0;
        long p = m_aRP[n * 2], c = 0, l, m, x;
        while (e == 0 && c < u)
        {
            l = length(r);
            // m: the way to the end ahead, or to the nearest platform ahead that the train stops at.
            m = d == 0 ? l - p : p;
            f = -1;
            for (a = 0; a < Form.size(); a++)
            {
                x = d == 0 ? Form.m_rp[a] - p : p - Form.m_rp[a];
                if (Form.isValid(a) != 0 && Form.m_rail[a] == r && x > 0 && x <= m && isStop(n, a) != 0)
                {
                    f = a;
                    m = x;
                }
            }
            if (c + m > u)
            {
                p += d == 0 ? u - c : c - u;
                c = u;
            }
            else
            {
                c += m;
                p = f != -1 ? Form.m_rp[f] : d == 0 ? l : 0;
                a = f != -1 ? -2 : nextRail(r, d);
                if (a < 0)
                {
                    e = -a;
                }
                else
                {
                    r = a >> 1;
                    d = a & 1;
                    p = d == 0 ? 0 : length(r);
                }
            }
        }
        if (s != 0)
        {
            if (e == 2)
            {
                m_SP[n] = -DWELL;
                m_NF[n] = (short)f;
            }
            if (e == 1)
            {
                m_SP[n] = 0;
                d = 1 - d;
            }
            m_aRN[n * 2] = (short)r;
            m_aRN[n * 2 + 1] = (short)d;
            m_aRP[n * 2] = p;
            setPos(n);
        }
        return c;
    }

    /// <summary>
    /// The timetable slot (getDiaTime) that trains run in now, set before they advance.
    /// </summary>
    public static int m_iDiaTime;

    /// <summary>
    /// Whether train n stops at platform f: the platform timetable (Form.m_DD) of the slot.
    /// </summary>
    static byte isStop(int n, int f) => Form.isStop(f, m_iDiaTime);

    /// <summary>
    /// Whether trains take the branch at junction j: the junction timetable (Bunki.m_sbaDia) of
    /// the slot.
    /// </summary>
    static byte takeBranch(int j) => Bunki.isBranchTime(j, m_iDiaTime);

    /// <summary>
    /// The rail a train on rail r heading d (0 to T, 1 to F) runs onto at the end ahead, as rail * 2
    /// + its heading there, or -1 at a dead end: the one bending least from its way, less than 90
    /// degrees; at a junction the main line, or the branch when takeBranch says so.
    /// </summary>
    static int nextRail(int r, int d)
    {
        int y = d == 0 ? Rail.m_iTY[r] : Rail.m_iFY[r], x = d == 0 ? Rail.m_iTX[r] : Rail.m_iFX[r], a = -1, b, c, f = 999;
        int g = Bunki.searchIndex(y / 100, x / 100), h = (Rail.getAngle360(r) + d * 180) % 360;
        if (g != -1 && (Bunki.m_y[g] != y || Bunki.m_x[g] != x))
        {
            g = -1;
        }
        foreach (int q in Rail.searchRailEnd(y, x) ?? new int[0])
        {
            b = Rail.m_iFY[q] == y && Rail.m_iFX[q] == x ? 0 : 1;
            c = System.Math.Abs(h - (Rail.getAngle360(q) + b * 180) % 360);
            c = System.Math.Min(c, 360 - c);
            c = c >= 90 ? 999 : g != -1 && Bunki.isBranch(g, q) != takeBranch(g) ? c + 180 : c;
            if (q != r && c < f)
            {
                f = c;
                a = q * 2 + b;
            }
        }
        return a;
    }

    /// <summary>
    /// Sets the rail points and tiles of train n's head and tail: LEN long on its rail, the tail LEN
    /// behind the train's place or at the rail's end, the head ahead of the tail.
    /// </summary>
    static void setPos(int n)
    {
        int a = m_aRN[n * 2], b, c = n * 2;
        long l = length(a), g = 1 - 2 * m_aRN[c + 1], q = LEN * Rail.U_PER_R, t = System.Math.Min(l, System.Math.Max(0, m_aRP[c] - g * q));
        long[] d = { System.Math.Min(l, System.Math.Max(0, t + g * q)), t };
        for (b = 0; b < 2; b++)
        {
            m_aRY[c + b] = (int)(Rail.m_iFY[a] + (Rail.m_iTY[a] - Rail.m_iFY[a]) * d[b] / l);
            m_aRX[c + b] = (int)(Rail.m_iFX[a] + (Rail.m_iTX[a] - Rail.m_iFX[a]) * d[b] / l);
            m_aMY[c + b] = m_aRY[c + b] / 100;
            m_aMX[c + b] = m_aRX[c + b] / 100;
        }
    }
}
