// Skeleton: its behaviour comes with the issue that owns StBuild.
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

    public static byte isValid(int n) => 0;
}
