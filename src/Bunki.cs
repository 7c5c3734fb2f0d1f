// Skeleton: its behaviour comes with the issue that owns Bunki.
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

    public static int addIndex() => -1;
    public static int add(int y, int x, int d) => -1;
    public static byte isSet(int y, int x, int d, int ny, int nx) => 0;
    public static void removeM(int my, int mx) { }
    public static int searchIndex(int my, int mx) => -1;
    public static int searchIndexM(int my, int mx) => -1;
}
