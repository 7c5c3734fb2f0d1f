using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives a real MainCanvas as the window does: size, keys, mouse, frames.
/// </summary>
internal static class Play
{
    public static MainCanvas start()
    {
        DJFont.m_iScr = 0;
        var a = new MainCanvas { m_iWidth = 640, m_iHeight = 480 };
        a.m_tug.m_g = new Graphics(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(640, 480)));
        a.initFont();
        a.renewBlockSize(0);
        a.frame(16);
        a.layoutWnd();
        return a;
    }

    /// <summary>
    /// Presses and lets go key k (0..18) over two frames.
    /// </summary>
    public static void key(MainCanvas mc, int k)
    {
        mc.m_iKeyLatch |= MainCanvas.m_iaKA[k];
        mc.frame(16);
        mc.frame(16);
        mc.layoutWnd();
    }

    public static void click(MainCanvas mc, int y, int x)
    {
        mc.m_iMouseY = mc.m_iMouseLY = y;
        mc.m_iMouseX = mc.m_iMouseLX = x;
        mc.m_bMouseMove = 1;
        mc.m_iMouseL = -1;
        mc.frame(16);
        mc.layoutWnd();
    }

    public static MainCanvas newGame()
    {
        var a = start();
        key(a, 4);
        key(a, 4);
        return a;
    }

    /// <summary>
    /// Starts command row r of menu digit m with the cursor on tile (y, x).
    /// </summary>
    public static void cmd(MainCanvas a, int m, int r, int y, int x)
    {
        a.m_swa[1] = (short)y;
        a.m_swa[2] = (short)x;
        key(a, 9 + m);
        for (; r > 0; r--)
        {
            key(a, 1);
        }
        key(a, 4);
    }
}
