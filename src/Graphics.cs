using SD = System.Drawing;

/// <summary>
/// Drawing surface of the phone runtime over a GDI+ graphics. Colours are 0xRRGGBB.
/// </summary>
internal class Graphics
{
    public readonly SD.Graphics m_g;
    private SD.Color m_clr = SD.Color.Black;
    private DJFont m_font;

    public Graphics(SD.Graphics g)
    {
        m_g = g;
    }

    public void @lock()
    {
    }

    public void unlock(int b)
    {
    }

    public void setColor(int c)
    {
        m_clr = SD.Color.FromArgb(255, SD.Color.FromArgb(c));
    }

    public void setFont(DJFont f)
    {
        m_font = f;
    }

    public void fillRect(int x, int y, int w, int h)
    {
        using var a = new SD.SolidBrush(m_clr);
        m_g.FillRectangle(a, x, y, w, h);
    }

    public void drawRect(int x, int y, int w, int h)
    {
        using var a = new SD.Pen(m_clr);
        m_g.DrawRectangle(a, x, y, w, h);
    }

    public void drawLine(int fx, int fy, int tx, int ty)
    {
        drawLine(fx, fy, tx, ty, 1);
    }

    public void drawLine(int fx, int fy, int tx, int ty, int w)
    {
        using var a = new SD.Pen(m_clr, w);
        m_g.DrawLine(a, fx, fy, tx, ty);
    }

    public void fillPolygon(int[] x, int[] y, int n)
    {
        var a = new SD.Point[n];
        for (int b = 0; b < n; b++)
        {
            a[b] = new SD.Point(x[b], y[b]);
        }
        using var c = new SD.SolidBrush(m_clr);
        m_g.FillPolygon(c, a);
    }

    /// <summary>
    /// Text with its top left corner at (x, y).
    /// </summary>
    public void drawString(J_String s, int x, int y)
    {
        using var a = new SD.SolidBrush(m_clr);
        m_g.DrawString(s.m_s, m_font.m_font, a, x, y, SD.StringFormat.GenericTypographic);
    }
}

/// <summary>
/// Drawing helper that holds the 2D and 3D graphics of the current frame.
/// </summary>
internal class TUGrph
{
    public Graphics m_g;
    public Graphics3D m_g3;
    public DJFont m_font;

    public void setColor(int c)
    {
        m_g.setColor(c);
    }

    public void setFont(DJFont f)
    {
        m_font = f;
        m_g?.setFont(f);
    }

    /// <summary>
    /// A line w pixels wide.
    /// </summary>
    public void drawLineD(int fx, int fy, int tx, int ty, int w)
    {
        m_g.drawLine(fx, fy, tx, ty, w);
    }
}

/// <summary>
/// Font of three sizes, 1 small .. 3 large, scaled to the shorter screen side m_iScr.
/// </summary>
internal class DJFont
{
    public static int m_iScr;
    private static readonly SD.Graphics s_measure = SD.Graphics.FromImage(new SD.Bitmap(1, 1));
    public readonly SD.Font m_font;
    private readonly int m_iHeight;

    private DJFont(int h)
    {
        m_iHeight = h;
        m_font = new SD.Font(SD.FontFamily.GenericSansSerif, h * 3 / 4f, SD.GraphicsUnit.Pixel);
    }

    public static DJFont getFont(int n)
    {
        int a = m_iScr * (n + 3) / 120;
        return new DJFont(a < 8 ? 8 : a);
    }

    public int getHeight()
    {
        return m_iHeight;
    }

    public int stringWidth(J_String s)
    {
        lock (s_measure)
        {
            return (int)System.Math.Ceiling(s_measure.MeasureString(s.m_s, m_font, SD.PointF.Empty, SD.StringFormat.GenericTypographic).Width);
        }
    }
}
