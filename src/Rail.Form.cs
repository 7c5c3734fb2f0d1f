/// <summary>
/// Platforms on the track.
/// </summary>
internal static partial class Rail
{
    /// <summary>
    /// Train units per rail unit.
    /// </summary>
    public const long U_PER_R = 288000000L;

    /// <summary>
    /// Puts a platform on tile (my, mx) and returns its Form index. It needs one segment running
    /// through the tile, passing within 35 rail units of its centre, no platform there yet, and
    /// a station building on a tile beside it, whose station it joins; else -1.
    /// </summary>
    public static int addForm(int my, int mx)
    {
        int a, b = -1, c = 0, d = Station.searchNeighbor(my, mx), f = my * 100 + 50, g = mx * 100 + 50;
        long h = 0, i, l, m;
        for (a = 0; a < size(); a++)
        {
            if (isValid(a) == 0)
            {
                continue;
            }
            long y = m_iTY[a] - m_iFY[a], x = m_iTX[a] - m_iFX[a];
            l = y * y + x * x;
            i = (f - m_iFY[a]) * y + (g - m_iFX[a]) * x;
            m = (f - m_iFY[a]) * x - (g - m_iFX[a]) * y;
            if (i > 0 && i < l && m * m < 35 * 35 * l)
            {
                b = a;
                c++;
                h = i;
            }
        }
        if (c != 1 || d == -1 || Form.searchIndex(my, mx) != -1)
        {
            return -1;
        }
        a = Form.add(d, b, h * U_PER_R / TUJLib.getLength(m_iFY[b], m_iFX[b], m_iTY[b], m_iTX[b]), my, mx);
        return a;
    }

    /// <summary>
    /// Rail position {y, x} of platform n on its segment.
    /// </summary>
    public static int[] getFormRYX(int n)
    {
        int a = Form.m_rail[n];
        int b = TUJLib.getLength(m_iFY[a], m_iFX[a], m_iTY[a], m_iTX[a]);
        long c = Form.m_rp[n] / U_PER_R;
        int[] d = { (int)(m_iFY[a] + (m_iTY[a] - m_iFY[a]) * c / b), (int)(m_iFX[a] + (m_iTX[a] - m_iFX[a]) * c / b) };
        return d;
    }

    /// <summary>
    /// Direction of platform n's segment, from its F end to its T end.
    /// </summary>
    public static int getFormAngle360(int n)
    {
        int a = Form.m_rail[n];
        int b = TUJLib.getAngle(m_iFY[a], m_iFX[a], m_iTY[a], m_iTX[a]);
        return b;
    }
}
