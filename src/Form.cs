/// <summary>
/// Platforms: m_st is the station, m_rail the track segment and m_rp the platform's place on it
/// in train units from the segment's F end, m_my, m_mx the tile (-1 marks a free entry), and
/// m_DD the 144 ten-minute timetable slots of each platform.
/// </summary>
internal static class Form
{
    public static short[] m_st = new short[0], m_rail = new short[0], m_my = new short[0], m_mx = new short[0];
    public static long[] m_rp = new long[0];
    public static sbyte[] m_DD = new sbyte[0];

    public static int size() => m_st.Length;

    public static void resize(int n)
    {
        m_st = TUJLib.arrayresize(m_st, n);
        m_rail = TUJLib.arrayresize(m_rail, n);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_rp = TUJLib.arrayresize(m_rp, n);
        m_DD = TUJLib.arrayresize(m_DD, n * 144);
    }

    public static byte isValid(int n)
    {
        byte a = (byte)(n >= 0 && n < size() && m_my[n] != -1 ? 1 : 0);
        return a;
    }

    /// <summary>
    /// Adds a platform of station st on tile (my, mx) at rp on rail r, in the first free entry
    /// with a clear timetable, and returns it.
    /// </summary>
    public static int add(int st, int r, long rp, int my, int mx)
    {
        int a, b;
        for (a = 0; a < size() && m_my[a] != -1; a++)
        {
        }
        if (a == size())
        {
            resize(a + 1);
        }
        m_st[a] = (short)st;
        m_rail[a] = (short)r;
        m_rp[a] = rp;
        m_my[a] = (short)my;
        m_mx[a] = (short)mx;
        for (b = 0; b < 144; b++)
        {
            m_DD[a * 144 + b] = 0;
        }
        return a;
    }

    /// <summary>
    /// The platform on tile (my, mx), or -1.
    /// </summary>
    public static int searchIndex(int my, int mx)
    {
        int a;
        for (a = size() - 1; a >= 0 && (m_my[a] != my || m_mx[a] != mx); a--)
        {
        }
        return a;
    }

    /// <summary>
    /// 1 when trains stop at platform n in timetable slot s (0..143, getDiaTime): m_DD is 0 for a
    /// stop, 1 for passing.
    /// </summary>
    public static byte isStop(int n, int s) => (byte)(m_DD[n * 144 + s] == 0 ? 1 : 0);

    /// <summary>
    /// Moves the platforms on rail r from position u (in U) on to rail s, u nearer its start:
    /// the part of a rail that Rail.division or Rail.remove puts on a new rail.
    /// </summary>
    public static void moveRail(int r, long u, int s)
    {
        for (int a = 0; a < size(); a++)
        {
            if (isValid(a) != 0 && m_rail[a] == r && m_rp[a] >= u)
            {
                m_rail[a] = (short)s;
                m_rp[a] -= u;
            }
        }
    }
}
