// Skeleton: its behaviour comes with the issue that owns Form.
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

    public static byte isValid(int n) => 0;
    public static int searchIndex(int my, int mx) => -1;
}
