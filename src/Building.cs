/// <summary>
/// Houses and offices. m_type is the tile type (9..20 houses, 21..32 offices); m_in and m_out
/// count passengers who arrived and who left; m_my of -1 marks a free entry.
/// </summary>
internal static class Building
{
    public static sbyte[] m_type = new sbyte[0];
    public static short[] m_my = new short[0];
    public static short[] m_mx = new short[0];
    public static sbyte[] m_in = new sbyte[0];
    public static sbyte[] m_out = new sbyte[0];

    public static int size()
    {
        return m_my.Length;
    }

    public static void resize(int n)
    {
        int a = size();
        m_type = TUJLib.arrayresize(m_type, n);
        m_my = TUJLib.arrayresize(m_my, n);
        m_mx = TUJLib.arrayresize(m_mx, n);
        m_in = TUJLib.arrayresize(m_in, n);
        m_out = TUJLib.arrayresize(m_out, n);
        for (; a < n; a++)
        {
            m_my[a] = -1;
        }
    }

    public static byte isValid(int n)
    {
        byte a = (byte)(n >= 0 && n < size() && m_my[n] != -1 ? 1 : 0);
        return a;
    }

    /// <summary>
    /// Puts a building of type t on tile (y, x), replacing the one that stood there, and
    /// returns its index.
    /// </summary>
    public static int add(int y, int x, int t)
    {
        int a;
        for (a = 0; a < size() && m_my[a] != -1 && (m_my[a] != y || m_mx[a] != x); a++)
        {
        }
        if (a == size())
        {
            resize(a + 1);
        }
        m_type[a] = (sbyte)t;
        m_my[a] = (short)y;
        m_mx[a] = (short)x;
        m_in[a] = 0;
        m_out[a] = 0;
        return a;
    }
}
