// Skeleton: its behaviour comes with the issue that owns Rail.
internal static partial class Rail
{
    public static short[] m_iFY = new short[0], m_iFX = new short[0], m_iTY = new short[0], m_iTX = new short[0];

    public static int size() => m_iFY.Length;

    public static void resize(int n)
    {
        m_iFY = TUJLib.arrayresize(m_iFY, n);
        m_iFX = TUJLib.arrayresize(m_iFX, n);
        m_iTY = TUJLib.arrayresize(m_iTY, n);
        m_iTX = TUJLib.arrayresize(m_iTX, n);
    }

    /// <summary>
    /// A removed segment keeps its slot with m_iFY of -1.
    /// </summary>
    public static byte isValid(int n) => (byte)(n >= 0 && n < size() && m_iFY[n] != -1 ? 1 : 0);

    /// <summary>
    /// Adds the segment from (fy, fx) to (ty, tx), in rail units, and returns its index.
    /// </summary>
    public static int add(short fy, short fx, short ty, short tx)
    {
        int a = size();
        resize(a + 1);
        m_iFY[a] = fy;
        m_iFX[a] = fx;
        m_iTY[a] = ty;
        m_iTX[a] = tx;
        return a;
    }

    public static int[] remove(int my, int mx) => new int[0];
    public static void division(int y, int x) { }
    public static int[] searchRailEnd(int y, int x) => null;
    public static int[] getRailAll(int y, int x) => null;
    public static int getAngle360(int n) => 0;
    public static int[] getAllAngle16(int my, int mx) => new int[0];
    public static byte isSetCross(int y, int x, int d) => 0;
}
