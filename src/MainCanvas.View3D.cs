using System.Collections.Generic;

/// <summary>
/// The 3D set-up for putMap3D. World units are rail units (100 a tile), x and y as on the map,
/// z up.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Adds to l the createPrimitive records of the box (x, y)..(x + w, y + d), 0..h high: its
    /// top, then its four sides, n faces in all, each turned outward.
    /// </summary>
    public static void box(List<int> l, int x, int y, int w, int d, int h, int n)
    {
        string a = "001101111011000100101001110010011111100110111101010000001011";
        for (int b = 0; b < n * 12; b++)
        {
            if (b % 12 == 0)
            {
                l.Add(4);
            }
            int c = a[b] - '0';
            l.Add(b % 3 == 0 ? x + c * w : b % 3 == 1 ? y + c * d : c * h);
        }
    }

    public Primitive createBox(int x, int y, int w, int d, int h, int n, int clr)
    {
        var a = new List<int>();
        box(a, x, y, w, d, h, n);
        return createPrimitive(a.ToArray(), clr, 4);
    }

    /// <summary>
    /// Creates the renderer and the 3D objects, once. Buildings are plain boxes, higher by level.
    /// </summary>
    public void init3D()
    {
        int a, b;
        m_tug.m_g3 = new Graphics3D(m_tug);
        m_trans = new Transform();
        m_prCursorA = createBox(-8, -8, 16, 16, 100, 5, 0xFFFF00);
        m_prCursorW = new Primitive(2, 2560, 12);
        for (a = 0; a < 12; a++)
        {
            m_prCursorW.getColorArray()[a] = 0xFFFFFF;
        }
        m_prArrow = createPrimitive(new[] { 3, 200, 0, 4, -25, 50, 4, -25, -50, 4 }, 0xFF0000, 3);
        m_prSelectRegion = createBox(10, 10, 80, 80, 3, 1, 0x666666);
        m_prSea = createBox(-5000, -5000, 35600, 35600, -10, 1, 0x2860A8);
        m_prPlatform = createBox(-50, 10, 100, 30, 3, 1, 0xE0E0E0);
        m_prStBuild = createBox(-45, -45, 90, 90, 50, 5, 0xC8C8D8);
        m_prTrain = createBox(-45, -12, 90, 24, 25, 5, 0);
        m_prRail = createBox(-50, -8, 100, 16, 2, 1, 0x404040);
        m_praGround = new Primitive[1024];
        for (a = 0; a < 1024; a++)
        {
            var c = new List<int>();
            for (b = 0; b < 64; b++)
            {
                box(c, (a % 32 * 8 + b % 8) * 100, (a / 32 * 8 + b / 8) * 100, 100, 100, 0, 1);
            }
            m_praGround[a] = createPrimitive(c.ToArray(), 0, 4);
        }
        m_praBuilding = new Primitive[48];
        m_graBuilding = new Group[24];
        for (a = 0; a < 24; a++)
        {
            var c = new List<int>();
            box(c, -40, -40, 80, 80, a < 12 ? 30 + a * 15 : 60 + (a - 12) * 35, 5);
            m_graBuilding[a] = createGroup_main(a, c.ToArray(), getTileColor(a + 9));
        }
    }

    /// <summary>
    /// Keeps the 3D ground block of tile (y, x) up to date: block y/8*32 + x/8, face y%8*8 + x%8.
    /// </summary>
    public void setGround3D(int y, int x)
    {
        if (m_praGround == null)
        {
            init3D();
        }
        m_praGround[y / 8 * 32 + x / 8].getColorArray()[y % 8 * 8 + x % 8] = getTileColor(m_sbaMapTyp[y * 256 + x]);
    }
}
