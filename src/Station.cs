/// <summary>
/// Stations: a group of station buildings (StBuild) side by side with their platforms (Form).
/// m_Y, m_X is the tile of one of its buildings, -1 once the last one is gone. m_PDH and m_PDO
/// are the home and office demand, m_PTM and m_PLM the passengers of this and last month,
/// m_sName NAME_LEN bytes per station. m_aSS belongs to the train passenger slots (Train.resize).
/// </summary>
internal static class Station
{
    public const int NAME_LEN = 16;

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
        m_sName = TUJLib.arrayresize(m_sName, n * NAME_LEN);
    }

    /// <summary>
    /// Adds a station building on tile (my, mx) and returns its StBuild index. Beside a building of
    /// a station it joins that station, else it starts a new one. -1 when a building stands there
    /// already or all 128 stations (m_aSS holds a station in a byte) are taken.
    /// </summary>
    public static int addStBuild(int my, int mx)
    {
        int a = searchNeighbor(my, mx), b, c;
        if (StBuild.searchIndex(my, mx) != -1)
        {
            return -1;
        }
        if (a == -1)
        {
            for (a = 0; a < size() && m_Y[a] != -1; a++)
            {
            }
            if (a == 128)
            {
                return -1;
            }
            if (a == size())
            {
                resize(a + 1);
            }
            m_Y[a] = (short)my;
            m_X[a] = (short)mx;
            m_PDH[a] = m_PDO[a] = m_PLM[a] = m_PTM[a] = 0;
            sbyte[] d = new J_String("Station " + (a + 1)).getBytes();
            for (b = 0; b < NAME_LEN; b++)
            {
                m_sName[a * NAME_LEN + b] = b < d.Length ? d[b] : (sbyte)0;
            }
        }
        c = StBuild.add(a, my, mx);
        return c;
    }

    /// <summary>
    /// Removes the platform on tile (my, mx); 0 when there is none.
    /// </summary>
    public static byte removeForm(int my, int mx)
    {
        int a = Form.searchIndex(my, mx);
        if (a == -1)
        {
            return 0;
        }
        Form.m_st[a] = -1;
        Form.m_my[a] = -1;
        return 1;
    }

    /// <summary>
    /// Removes the station building on tile (my, mx). The station moves to another of its
    /// buildings, or is removed with its last one.
    /// </summary>
    public static void removeStBuild(int my, int mx)
    {
        int a = StBuild.searchIndex(my, mx), b, c;
        if (a == -1)
        {
            return;
        }
        b = StBuild.m_st[a];
        StBuild.m_st[a] = -1;
        StBuild.m_my[a] = -1;
        m_Y[b] = -1;
        for (c = 0; c < StBuild.size(); c++)
        {
            if (StBuild.m_st[c] == b)
            {
                m_Y[b] = StBuild.m_my[c];
                m_X[b] = StBuild.m_mx[c];
            }
        }
    }

    /// <summary>
    /// Station of the building on tile (y, x), or -1.
    /// </summary>
    public static int searchIndex(int y, int x)
    {
        int a = StBuild.searchIndex(y, x);
        int b = a == -1 ? -1 : StBuild.m_st[a];
        return b;
    }

    /// <summary>
    /// Station of a building on one of the four tiles beside (my, mx), or -1.
    /// </summary>
    public static int searchNeighbor(int my, int mx)
    {
        int a = -1, b;
        int[] c = { -1, 0, 1, 0, -1 };
        for (b = 0; b < 4 && a == -1; b++)
        {
            a = searchIndex(my + c[b], mx + c[b + 1]);
        }
        return a;
    }

    /// <summary>
    /// Station of the building or platform on tile (my, mx), or -1.
    /// </summary>
    public static int searchStIndex(int my, int mx)
    {
        int a = searchIndex(my, mx), b = Form.searchIndex(my, mx);
        if (b != -1)
        {
            a = Form.m_st[b];
        }
        return a;
    }

    /// <summary>
    /// Count of the valid entries of st (StBuild.m_st or Form.m_st) in station n.
    /// </summary>
    public static int count(short[] st, int n)
    {
        int a, b = 0;
        for (a = 0; a < st.Length; a++)
        {
            if (st[a] == n)
            {
                b++;
            }
        }
        return b;
    }

    public static J_String getName(int n)
    {
        int a;
        for (a = 0; a < NAME_LEN && m_sName[n * NAME_LEN + a] != 0; a++)
        {
        }
        J_String b = new(m_sName, n * NAME_LEN, a);
        return b;
    }
}
