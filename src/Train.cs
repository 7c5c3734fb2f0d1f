// Skeleton: its behaviour comes with the issue that owns Train.
internal static class Train
{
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

    public static byte isArrange(int n) => 0;
    public static int getMaxSP_um(int n) => 0;
    public static int getMaxSP_km(int n) => 0;
    public static int getAcceleration(int n) => 0;
    public static byte advance(int n, long u) => 0;
    public static void leave(int n, int t) { }
    public static int researchNextCount(int ms) => ms;
    public static int searchTakeIndex(int n) => -1;
    public static int searchStIndex(int n) => -1;
    public static int getTakeP(int n) => 0;
    public static int getMY(int n, int e) => 0;
    public static int getMX(int n, int e) => 0;
    public static int getRCY(int n) => 0;
    public static int getRCX(int n) => 0;
    public static int[] getVector(int n) => new int[2];
    public static void setNonPlacement_Rail(int[] r) { }
}
