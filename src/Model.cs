// Skeletons of the game model: their behaviour comes with the track, station and train issues.

internal static class Rail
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

    public static byte isValid(int n) => 0;
    public static int add(short fy, short fx, short ty, short tx) => -1;
    public static int[] remove(int my, int mx) => new int[0];
    public static void division(int y, int x) { }
    public static int[] searchRailEnd(int y, int x) => null;
    public static int[] getRailAll(int y, int x) => null;
    public static int getAngle360(int n) => 0;
    public static int[] getAllAngle16(int my, int mx) => new int[0];
    public static byte isSetCross(int y, int x, int d) => 0;
    public static int addForm(int my, int mx) => -1;
    public static int[] getFormRYX(int n) => new int[2];
    public static int getFormAngle360(int n) => 0;
}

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
