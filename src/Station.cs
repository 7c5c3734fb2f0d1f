// Skeleton: its behaviour comes with the issue that owns Station.
internal static class Station
{
    public static short[] m_Y = new short[0], m_X = new short[0];
    public static int[] m_PDH = new int[0], m_PDO = new int[0], m_PLM = new int[0], m_PTM = new int[0];
    public static sbyte[] m_aSS = new sbyte[0], m_sName = new sbyte[0];

    public static int size() => m_Y.Length;

    public static void resize(int n)
    {
        m_Y = TUJLib.arrayresize(m_Y, n);
        m_X = TUJLib.arrayresize(m_X, n);
        m_PDH = TUJLib.arrayresize(m_PDH, n);
        m_PDO = TUJLib.arrayresize(m_PDO, n);
        m_PLM = TUJLib.arrayresize(m_PLM, n);
        m_PTM = TUJLib.arrayresize(m_PTM, n);
    }

    public static int addStBuild(int my, int mx) => -1;
    public static byte removeForm(int my, int mx) => 0;
    public static void removeStBuild(int my, int mx) { }
    public static int searchIndex(int my, int mx) => -1;
    public static int searchStIndex(int my, int mx) => -1;
}
