/// <summary>
/// The 2D map screen: tiles, track, cursors, and the date, time and fund windows.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Plain colour of a tile type (see m_sbaMapTyp).
    /// </summary>
    public static int getTileColor(int t)
    {
        int a;
        if (t >= 21)
        {
            a = 0x7090F0 - (t - 21) * 0x080a0c;
        }
        else if (t >= 9)
        {
            a = 0xF0B070 - (t - 9) * 0x0a0a06;
        }
        else
        {
            a = new[] { 0xD8C8A0, 0xB8B890, 0x70B848, 0x2E6E2E, 0x9A8A70, 0xA8A8A8, 0xA8A8A8, 0xB8B8B8, 0xD04848 }[t];
        }
        return a;
    }

    public void setMapTyp3D(int y, int x)
    {
        setGround3D(y, x);
    }

    public void putMap(Graphics g)
    {
        int a, b, c, d, f = m_iBlockSize;
        if (m_sba[6] == 1)
        {
            putMap3D();
            return;
        }
        g.setColor(0x2860A8);
        g.fillRect(0, 0, getWidth(), getHeight());
        a = System.Math.Max(0, getMYfromSY(0) - 1);
        b = System.Math.Min(255, getMYfromSY(getHeight()) + 1);
        c = System.Math.Max(0, getMXfromSX(0) - 1);
        d = System.Math.Min(255, getMXfromSX(getWidth()) + 1);
        // Each row of tiles is filled in runs of one colour.
        for (int h = a; h <= b; h++)
        {
            for (int i = c, l; i <= d; i = l)
            {
                int t = m_sbaMapTyp[h * 256 + i];
                for (l = i + 1; l <= d && m_sbaMapTyp[h * 256 + l] == t; l++)
                {
                }
                g.setColor(getTileColor(t));
                g.fillRect(getSXfromMX(i), getPYfromMY(h) - f + 1, (l - i) * f, f);
            }
        }
        for (a = 0; a < Rail.size(); a++)
        {
            if (Rail.isValid(a) != 0)
            {
                putRail(Rail.m_iFY[a], Rail.m_iFX[a], Rail.m_iTY[a], Rail.m_iTX[a], 0xC0C0C0);
            }
        }
        putForms(g);
        putTrains(g);
    }

    public void putCursorM(Graphics g)
    {
        if (m_iFY != -1 && m_iFT == 1)
        {
            selectRegion(m_iFY, m_iFX, m_swa[1], m_swa[2], m_iCmdNow == 31 ? -1 : -2);
        }
        m_tug.setColor(16777215);
        g.drawRect(getSXfromMX(m_swa[2]), getPYfromMY(m_swa[1]) - m_iBlockSize + 1, m_iBlockSize - 1, m_iBlockSize - 1);
        g.drawRect(getSXfromMX(m_swa[2]) + 1, getPYfromMY(m_swa[1]) - m_iBlockSize + 2, m_iBlockSize - 3, m_iBlockSize - 3);
    }

    public void putCursorR(Graphics g)
    {
        int a = getSXfromRX(m_swa[4]), b = getPYfromRY(m_swa[3]), c = System.Math.Max(3, m_iBlockSize / 6);
        if (m_iFY != -1)
        {
            putPlan();
        }
        m_tug.setColor(16777215);
        g.fillRect(a - c, b - c, c * 2 + 1, c * 2 + 1);
        m_tug.setColor(0);
        g.drawRect(a - c, b - c, c * 2, c * 2);
    }

    /// <summary>
    /// Writes the date and time windows.
    /// </summary>
    public void putDT()
    {
        J_String a = null;
        getTimeString(ref a, m_la[0]);
        TUWnd.setString(m_iWndDate, 0, a);
        TUWnd.setString(m_iWndTime, 0, new J_String(string.Format("{0:00}:{1:00}", m_la[0] / 3600000L % 24L, m_la[0] / 60000L % 60L)));
    }

    public void createTimeString(ref J_String a, int y, int m, int d, int w)
    {
        createTimeString(ref a, y, m, d);
        a = new J_String(a.m_s + " " + new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" }[w]);
    }

    public void createTimeString(ref J_String a, int y, int m, int d)
    {
        createTimeString(ref a, y, m);
        a = new J_String(a.m_s + string.Format("/{0:00}", d));
    }

    public void createTimeString(ref J_String a, int y, int m)
    {
        a = new J_String(string.Format("{0}/{1:00}", y, m));
    }

    /// <summary>
    /// Writes the rows of the fund window that m_sba[4] asks for: funds, assets and their
    /// total, or the total alone for 4.
    /// </summary>
    public void setFund()
    {
        int a, b = m_sba[4] == 4 ? 1 : m_sba[4] & 3;
        string[] c = { "Funds", "Assets", "Total" };
        long[] d = { m_la[1], m_la[3], m_la[1] + m_la[3] };
        TUWnd2.setRows(m_iWndFund, b * 2);
        for (a = 0; a < b; a++)
        {
            int f = m_sba[4] == 4 ? 2 : a;
            TUWnd.setString(m_iWndFund, a * 2, new J_String(c[f]));
            TUWnd.setString(m_iWndFund, a * 2 + 1, new J_String(string.Format("{0,15:N0}", d[f])));
        }
        repaint();
    }

    public void toAsterString(ref J_String a, sbyte[] s)
    {
        a = new J_String(new string('*', m_strlen(s)));
    }
}
