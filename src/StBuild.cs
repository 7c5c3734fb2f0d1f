/// <summary>
/// Station buildings: m_st is the station, m_my, m_mx the tile; m_my of -1 marks a free entry.
/// </summary>
internal static class StBuild
{
    public static short[] m_st = new short[0], m_my = new short[0], m_mx = new short[0];

    public static int size() => m_st.Length;

    public static void resize(int n)
    {
        m_st = TUJLib.arrayresize(m_st, n);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
    }

    public static byte isValid(int n)
    {
        byte a = (byte)(n >= 0 && n < size() && m_my[n] != -1 ? 1 : 0);
        return a;
    }

    /// <summary>
    /// Adds a building of station st on tile (my, mx), in the first free entry, and returns it.
    /// </summary>
    public static int add(int st, int my, int mx)
    {
        int a;
        for (a = 0; a < size() && m_my[a] != -1; a++)
        {
        }
        if (a == size())
        {
            resize(a + 1);
        }
        m_st[a] = (short)st;
        m_my[a] = (short)my;
        m_mx[a] = (short)mx;
        return a;
    }

    /// <summary>
    /// The building on tile (my, mx), or -1.
    /// </summary>
    public static int searchIndex(int my, int mx)
    {
        int a;
        for (a = size() - 1; a >= 0 && (m_my[a] != my || m_mx[a] != mx); a--)
        {
        }
        return a;
    }
}
