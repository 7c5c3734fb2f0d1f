/// <summary>
/// Texts of the window system: one string with a text and a background colour per handle.
/// </summary>
internal static class TUW_Text
{
    public static TUGrph m_tug;
    public static J_String[] m_sa = new J_String[0];
    public static int[] m_iaFC = new int[0];
    public static int[] m_iaBC = new int[0];

    public static int add(J_String s, int fc, int bc)
    {
        int a = m_sa.Length;
        System.Array.Resize(ref m_sa, a + 1);
        System.Array.Resize(ref m_iaFC, a + 1);
        System.Array.Resize(ref m_iaBC, a + 1);
        m_sa[a] = s;
        m_iaFC[a] = fc;
        m_iaBC[a] = bc;
        return a;
    }

    /// <summary>
    /// Swaps the text and background colours: the highlight of a chosen row. -1 is ignored.
    /// </summary>
    public static void swapColor(int t)
    {
        if (t < 0)
        {
            return;
        }
        int a = m_iaFC[t];
        m_iaFC[t] = m_iaBC[t];
        m_iaBC[t] = a;
    }
}

/// <summary>
/// Windows: a position (m_iaX, m_iaY, top left in pixels) and rows of texts, laid out one
/// below the other, or side by side when m_sbaSide is set. Rows are one font line high.
/// </summary>
internal static class TUWnd
{
    public static TUGrph m_tug;
    public static int[] m_iaX = new int[0];
    public static int[] m_iaY = new int[0];
    public static int[] m_iaW = new int[0];
    public static int[] m_iaH = new int[0];
    public static sbyte[] m_sbaSide = new sbyte[0];
    public static int[][] m_ia2Text = new int[0][];

    public static int getText(int w, int r)
    {
        int a = r >= 0 && r < m_ia2Text[w].Length ? m_ia2Text[w][r] : -1;
        return a;
    }

    public static void setString(int w, int r, J_String s)
    {
        TUW_Text.m_sa[getText(w, r)] = new J_String(s);
    }

    public static void setTextFC(int w, int r, int c)
    {
        TUW_Text.m_iaFC[getText(w, r)] = c;
    }

    public static void setY(int w, int y)
    {
        m_iaY[w] = y;
    }

    public static void swapTextColor(int w, int r)
    {
        TUW_Text.swapColor(getText(w, r));
    }

    public static int getRowHeight()
    {
        return m_tug.m_font.getHeight() * 13 / 12;
    }

    /// <summary>
    /// Width of row r's cell: the widest text of a column window, or the row's own text side
    /// by side. m_iaW gives a least width.
    /// </summary>
    public static int getCellWidth(int w, int r)
    {
        int a = m_iaW[w], b, c = getRowHeight() / 2;
        for (b = 0; b < m_ia2Text[w].Length; b++)
        {
            if (m_sbaSide[w] == 0 || b == r)
            {
                a = System.Math.Max(a, m_tug.m_font.stringWidth(TUW_Text.m_sa[m_ia2Text[w][b]]) + c);
            }
        }
        return a;
    }

    public static int getWidth(int w)
    {
        int a = 0, b;
        for (b = 0; b < (m_sbaSide[w] == 0 ? 1 : m_ia2Text[w].Length); b++)
        {
            a += getCellWidth(w, b);
        }
        return a;
    }

    public static int getHeight(int w)
    {
        return System.Math.Max(m_iaH[w], getRowHeight() * (m_sbaSide[w] == 0 ? m_ia2Text[w].Length : 1));
    }

    /// <summary>
    /// Row under the pixel (y, x), or -1.
    /// </summary>
    public static int getRow(int w, int y, int x)
    {
        int a = -1, b, c = m_iaX[w];
        if (y < m_iaY[w] || x < m_iaX[w] || y >= m_iaY[w] + getHeight(w) || x >= m_iaX[w] + getWidth(w))
        {
            return -1;
        }
        if (m_sbaSide[w] == 0)
        {
            a = (y - m_iaY[w]) / getRowHeight();
        }
        else
        {
            for (b = 0; b < m_ia2Text[w].Length && a == -1; b++)
            {
                c += getCellWidth(w, b);
                if (x < c)
                {
                    a = b;
                }
            }
        }
        return a;
    }
}

/// <summary>
/// Window list: creation, drawing and the chosen row m_ia2Pos of each window.
/// </summary>
internal static class TUWnd2
{
    public static int[] m_ia2Pos = new int[0];

    public static void init()
    {
        TUW_Text.m_sa = new J_String[0];
        TUW_Text.m_iaFC = new int[0];
        TUW_Text.m_iaBC = new int[0];
        TUWnd.m_iaX = new int[0];
        TUWnd.m_iaY = new int[0];
        TUWnd.m_iaW = new int[0];
        TUWnd.m_iaH = new int[0];
        TUWnd.m_sbaSide = new sbyte[0];
        TUWnd.m_ia2Text = new int[0][];
        m_ia2Pos = new int[0];
    }

    /// <summary>
    /// Adds a window of the given rows, white on dark blue, and returns its number.
    /// </summary>
    public static int create(int side, params string[] rows)
    {
        int a = m_ia2Pos.Length, b;
        System.Array.Resize(ref TUWnd.m_iaX, a + 1);
        System.Array.Resize(ref TUWnd.m_iaY, a + 1);
        System.Array.Resize(ref TUWnd.m_iaW, a + 1);
        System.Array.Resize(ref TUWnd.m_iaH, a + 1);
        System.Array.Resize(ref TUWnd.m_sbaSide, a + 1);
        System.Array.Resize(ref TUWnd.m_ia2Text, a + 1);
        System.Array.Resize(ref m_ia2Pos, a + 1);
        TUWnd.m_sbaSide[a] = (sbyte)side;
        setRows(a, rows.Length);
        for (b = 0; b < rows.Length; b++)
        {
            TUW_Text.m_sa[TUWnd.m_ia2Text[a][b]] = new J_String(rows[b]);
        }
        return a;
    }

    /// <summary>
    /// Gives window w n rows, keeping the texts of the rows it had.
    /// </summary>
    public static void setRows(int w, int n)
    {
        int[] a = TUWnd.m_ia2Text[w] ?? new int[0];
        int b = a.Length;
        System.Array.Resize(ref a, n);
        for (; b < n; b++)
        {
            a[b] = TUW_Text.add(new J_String(), 16777215, 2105440);
        }
        TUWnd.m_ia2Text[w] = a;
    }

    /// <summary>
    /// Clears every highlight of w and highlights row r, which becomes the chosen row.
    /// </summary>
    public static void select(int w, int r)
    {
        foreach (int a in TUWnd.m_ia2Text[w])
        {
            if (TUW_Text.m_iaBC[a] != 2105440)
            {
                TUW_Text.swapColor(a);
            }
        }
        m_ia2Pos[w] = r;
        TUWnd.swapTextColor(w, r);
    }

    public static void put(int w)
    {
        Graphics a = TUWnd.m_tug.m_g;
        int b, c = TUWnd.m_iaX[w], d = TUWnd.m_iaY[w], f = TUWnd.getRowHeight(), g, h;
        a.setColor(2105440);
        a.fillRect(c, d, TUWnd.getWidth(w), TUWnd.getHeight(w));
        for (b = 0; b < TUWnd.m_ia2Text[w].Length; b++)
        {
            g = TUWnd.m_ia2Text[w][b];
            h = TUWnd.getCellWidth(w, b);
            a.setColor(TUW_Text.m_iaBC[g]);
            a.fillRect(c, d, h, f);
            a.setColor(TUW_Text.m_iaFC[g]);
            a.drawString(TUW_Text.m_sa[g], c + f / 4, d + f / 24);
            if (TUWnd.m_sbaSide[w] == 0)
            {
                d += f;
            }
            else
            {
                c += h;
            }
        }
        a.setColor(8421504);
        a.drawRect(TUWnd.m_iaX[w], TUWnd.m_iaY[w], TUWnd.getWidth(w), TUWnd.getHeight(w));
    }

    public static void cmdUp(int w)
    {
        int a = TUWnd.m_ia2Text[w].Length;
        if (a > 0)
        {
            select(w, (m_ia2Pos[w] + a - 1) % a);
        }
    }

    public static void cmdDown(int w)
    {
        int a = TUWnd.m_ia2Text[w].Length;
        if (a > 0)
        {
            select(w, (m_ia2Pos[w] + 1) % a);
        }
    }

    /// <summary>
    /// Chooses the row under the mouse at (y, x). Returns 1 when the choice changed.
    /// </summary>
    public static byte cmdSet(int w, int y, int x)
    {
        int a = TUWnd.getRow(w, y, x);
        byte b = 0;
        if (a != -1 && a != m_ia2Pos[w])
        {
            select(w, a);
            b = 1;
        }
        return b;
    }
}
