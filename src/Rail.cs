using System.Collections.Generic;

/// <summary>
/// Track segments in rail units (100 per tile). Segment n runs straight from (m_iFY, m_iFX) to
/// (m_iTY, m_iTX) in equal steps; each step goes from one rail point (on a tile edge) to the next
/// across one tile, and is 100 long on its longer axis. Rails meet only at their ends, except
/// where one crosses another at a wide angle (isSetCross): such a crossing splits neither.
/// </summary>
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

    /// <summary>
    /// Number of steps of rail n.
    /// </summary>
    public static int steps(int n) => System.Math.Max(System.Math.Abs(m_iTY[n] - m_iFY[n]), System.Math.Abs(m_iTX[n] - m_iFX[n])) / 100;

    /// <summary>
    /// The coordinate k/n of the way from f to t: point k of a rail of n steps, or, with 2k+1 and
    /// 2n, the middle of its step k.
    /// </summary>
    public static short at(short f, short t, int k, int n) => (short)(f + (t - f) * k / n);

    /// <summary>
    /// 1 when rail point (y, x) is one of the ends of rail n.
    /// </summary>
    public static byte isEnd(int n, int y, int x) => (byte)(m_iFY[n] == y && m_iFX[n] == x || m_iTY[n] == y && m_iTX[n] == x ? 1 : 0);

    /// <summary>
    /// 1 when rail point (y, x) lies on rail n, its ends included.
    /// </summary>
    public static byte isOn(int n, int y, int x)
    {
        int a = m_iTY[n] - m_iFY[n], b = m_iTX[n] - m_iFX[n], c = y - m_iFY[n], d = x - m_iFX[n];
        return (byte)(a * d == b * c && a * c + b * d >= 0 && c * c + d * d <= a * a + b * b ? 1 : 0);
    }

    /// <summary>
    /// The step of rail n that crosses tile (my, mx), or -1.
    /// </summary>
    public static int getStep(int n, int my, int mx)
    {
        int a, b = -1, c = steps(n);
        for (a = 0; a < c && b == -1; a++)
        {
            if (at(m_iFY[n], m_iTY[n], a * 2 + 1, c * 2) / 100 == my && at(m_iFX[n], m_iTX[n], a * 2 + 1, c * 2) / 100 == mx)
            {
                b = a;
            }
        }
        return b;
    }

    /// <summary>
    /// Removes the track on tile (my, mx): each rail crossing it is removed and the parts on
    /// either side of the tile are added again as new rails, with their platforms. Returns the
    /// removed rails.
    /// </summary>
    public static int[] remove(int my, int mx)
    {
        var a = new List<int>();
        int b, c, d, f = size();
        for (b = 0; b < f; b++)
        {
            c = isValid(b) != 0 ? getStep(b, my, mx) : -1;
            if (c != -1)
            {
                d = steps(b);
                if (c < d - 1)
                {
                    Form.moveRail(b, Train.length(b) * (c + 1) / d, add(at(m_iFY[b], m_iTY[b], c + 1, d), at(m_iFX[b], m_iTX[b], c + 1, d), m_iTY[b], m_iTX[b]));
                }
                if (c > 0)
                {
                    Form.moveRail(b, 0, add(m_iFY[b], m_iFX[b], at(m_iFY[b], m_iTY[b], c, d), at(m_iFX[b], m_iTX[b], c, d)));
                }
                m_iFY[b] = -1;
                a.Add(b);
            }
        }
        return a.ToArray();
    }

    /// <summary>
    /// Splits each rail passing through rail point (y, x) in two there: the rail keeps its start
    /// and ends at (y, x), and a new rail runs from (y, x) to its old end, taking the trains and
    /// platforms there.
    /// </summary>
    public static void division(int y, int x)
    {
        int a, b = size();
        for (a = 0; a < b; a++)
        {
            if (isValid(a) != 0 && isOn(a, y, x) != 0 && isEnd(a, y, x) == 0)
            {
                add((short)y, (short)x, m_iTY[a], m_iTX[a]);
                m_iTY[a] = (short)y;
                m_iTX[a] = (short)x;
                Train.division(a, size() - 1);
                Form.moveRail(a, Train.length(a), size() - 1);
            }
        }
    }

    /// <summary>
    /// The rails that end at rail point (y, x), or null.
    /// </summary>
    public static int[] searchRailEnd(int y, int x) => search(y, x, 1);

    /// <summary>
    /// The rails that pass through or end at rail point (y, x), or null.
    /// </summary>
    public static int[] getRailAll(int y, int x) => search(y, x, 0);

    public static int[] search(int y, int x, int e)
    {
        var a = new List<int>();
        for (int b = 0; b < size(); b++)
        {
            if (isValid(b) != 0 && (e != 0 ? isEnd(b, y, x) : isOn(b, y, x)) != 0)
            {
                a.Add(b);
            }
        }
        return a.Count == 0 ? null : a.ToArray();
    }

    /// <summary>
    /// Direction of rail n from its start to its end, 0..359 degrees.
    /// </summary>
    public static int getAngle360(int n) => TUJLib.getAngle360(m_iTY[n] - m_iFY[n], m_iTX[n] - m_iFX[n]);

    /// <summary>
    /// The 16-directions (see MainCanvas.getVX) of the track on tile (my, mx), both ways along each rail.
    /// </summary>
    public static int[] getAllAngle16(int my, int mx)
    {
        var a = new List<int>();
        for (int b = 0; b < size(); b++)
        {
            if (isValid(b) != 0 && getStep(b, my, mx) != -1)
            {
                int c = TUJLib.getAngle16from360(getAngle360(b));
                foreach (int d in new[] { c, (c + 8) % 16 })
                {
                    if (!a.Contains(d))
                    {
                        a.Add(d);
                    }
                }
            }
        }
        return a.ToArray();
    }

    /// <summary>
    /// 1 when new track of direction d may cross the track at rail point (y, x): every rail there
    /// passes through it (none ends there, so no junction either) at 60 degrees or more.
    /// </summary>
    public static byte isSetCross(int y, int x, int d)
    {
        byte a = 1;
        foreach (int b in getRailAll(y, x))
        {
            if (isEnd(b, y, x) != 0 || TUJLib.diffAngle90(d, getAngle360(b)) < 60)
            {
                a = 0;
            }
        }
        return a;
    }
}
