/// <summary>
/// Junctions. Junction n sits at rail point (m_y[n], m_x[n]); m_y of -1 marks a free slot. The
/// rail it was made on is split there (Rail.division), so every rail at the point ends there:
/// Rail.searchRailEnd(m_y, m_x) gives them. (m_my[n], m_mx[n]) is the branch's second tile, the
/// first one it does not share with the main line: isBranch tells the branch from the main line.
/// At most one junction has its point in a tile (searchIndex). m_sbaDia holds 18 bytes of
/// timetable bits per junction.
/// </summary>
internal static class Bunki
{
    public static sbyte[] m_sbaDia = new sbyte[0];
    public static short[] m_y = new short[0], m_x = new short[0], m_my = new short[0], m_mx = new short[0];

    public static void init(int n)
    {
        m_sbaDia = new sbyte[n * 18];
        m_y = new short[n];
        m_x = new short[n];
        m_my = new short[n];
        m_mx = new short[n];
        for (int a = 0; a < n; a++)
        {
            m_y[a] = -1;
        }
    }

    /// <summary>
    /// The slot the next junction gets, or -1 when all are taken.
    /// </summary>
    public static int addIndex() => System.Array.IndexOf(m_y, (short)-1);

    /// <summary>
    /// Makes a junction at rail point (y, x) whose branch leaves in direction d (degrees), with a
    /// cleared timetable, and returns its index.
    /// </summary>
    public static int add(int y, int x, int d)
    {
        int a = addIndex();
        double b = d * System.Math.PI / 180, c = 150 / System.Math.Max(System.Math.Abs(System.Math.Sin(b)), System.Math.Abs(System.Math.Cos(b)));
        m_y[a] = (short)y;
        m_x[a] = (short)x;
        m_my[a] = (short)System.Math.Floor((y + System.Math.Sin(b) * c) / 100);
        m_mx[a] = (short)System.Math.Floor((x + System.Math.Cos(b) * c) / 100);
        System.Array.Clear(m_sbaDia, a * 18, 18);
        return a;
    }

    /// <summary>
    /// 1 when new track of direction d whose next point is (ny, nx) may branch at rail point
    /// (y, x): a slot is free, no junction has its point in the same tile, every rail there meets
    /// d at 30 degrees or less, and none runs on to (ny, nx).
    /// </summary>
    public static byte isSet(int y, int x, int d, int ny, int nx)
    {
        int[] a = Rail.getRailAll(y, x);
        byte b = (byte)(a != null && addIndex() != -1 && searchIndex(y / 100, x / 100) == -1 ? 1 : 0);
        for (int c = 0; b != 0 && c < a.Length; c++)
        {
            if (TUJLib.diffAngle90(d, Rail.getAngle360(a[c])) > 30 || Rail.isOn(a[c], ny, nx) != 0)
            {
                b = 0;
            }
        }
        return b;
    }

    /// <summary>
    /// 1 when rail r, which ends at junction n's point, is its branch: 1.5 steps along r from the
    /// point lies in tile (m_my[n], m_mx[n]).
    /// </summary>
    public static byte isBranch(int n, int r)
    {
        int a = Rail.steps(r) * 2, b = Rail.m_iFY[r] == m_y[n] && Rail.m_iFX[r] == m_x[n] ? 3 : a - 3;
        return (byte)(System.Math.Floor(Rail.at(Rail.m_iFY[r], Rail.m_iTY[r], b, a) / 100.0) == m_my[n] && System.Math.Floor(Rail.at(Rail.m_iFX[r], Rail.m_iTX[r], b, a) / 100.0) == m_mx[n] ? 1 : 0);
    }

    /// <summary>
    /// Removes the junctions that lose a rail's step next to their point when tile (my, mx) is
    /// cleared; what stays there is a plain joint or an end.
    /// </summary>
    public static void removeM(int my, int mx)
    {
        for (int a = 0; a < m_y.Length; a++)
        {
            foreach (int b in m_y[a] == -1 ? new int[0] : Rail.searchRailEnd(m_y[a], m_x[a]) ?? new int[0])
            {
                if (Rail.getStep(b, my, mx) == (Rail.m_iFY[b] == m_y[a] && Rail.m_iFX[b] == m_x[a] ? 0 : Rail.steps(b) - 1))
                {
                    m_y[a] = -1;
                }
            }
        }
    }

    /// <summary>
    /// The junction whose rail point lies in tile (my, mx) (y / 100, x / 100), or -1.
    /// </summary>
    public static int searchIndex(int my, int mx)
    {
        int a;
        for (a = m_y.Length - 1; a >= 0 && (m_y[a] == -1 || m_y[a] / 100 != my || m_x[a] / 100 != mx); a--)
        {
        }
        return a;
    }

    /// <summary>
    /// The junction whose branch's second tile is (my, mx), or -1.
    /// </summary>
    public static int searchIndexM(int my, int mx)
    {
        int a;
        for (a = m_y.Length - 1; a >= 0 && (m_y[a] == -1 || m_my[a] != my || m_mx[a] != mx); a--)
        {
        }
        return a;
    }

    /// <summary>
    /// 1 when junction n sends trains to its branch in timetable slot s (0..143, getDiaTime), 0
    /// when to the main line.
    /// </summary>
    public static byte isBranchTime(int n, int s) => (byte)(m_sbaDia[n * 18 + s / 8] >> s % 8 & 1);
}
