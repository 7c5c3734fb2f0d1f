/// <summary>
/// Timetables of junctions and platforms.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Opens the timetable screen of command window w (m_iWndPointCmd: the junction, m_iWndFormCmd:
    /// the platform under the cursor) titled t, the slot cursor at the current slot, no range open.
    /// </summary>
    public void openDia(int w, string t)
    {
        m_bPointDia = m_bPointCmd = w == m_iWndPointCmd ? 1 : 0;
        m_bFormDia = m_bFormCmd = 1 - m_bPointDia;
        m_iDiaPF = -1;
        renewDiaPos();
        setDiaStep(w, 1);
        TUWnd.setString(m_iWndDiaM, 0, new J_String(t));
        openWnd(w);
        repaint();
    }

    public void setDiaStep(int w, int s)
    {
        m_iDiaPS = s;
        TUWnd.setString(w, 2, new J_String(s == 1 ? "Step: 10 min" : "Step: 1 hour"));
    }

    /// <summary>
    /// The open timetable of command window w. The first pick of row 0 or 1 opens a range at the
    /// cursor slot; the second sets (Branch, Pass) or clears (Main line, Stop) every slot from there
    /// to the cursor, going on past 143 to 0. Step switches 1 and 6 slots; Close or cancel ends it.
    /// </summary>
    public void frameDia(int w)
    {
        int a = checkDiaKey(w), b, c = m_iDiaPos < m_iDiaPF ? m_iDiaPos + 144 : m_iDiaPos, n = w == m_iWndPointCmd ? searchPointIndexM() : searchFormIndex();
        if ((a == 1 || a == 2) && m_iDiaPF == -1)
        {
            m_iDiaPF = m_iDiaPos;
        }
        else if (a == 1 || a == 2)
        {
            for (b = m_iDiaPF; b <= c; b++)
            {
                if (w == m_iWndPointCmd)
                {
                    setABit(Bunki.m_sbaDia, n * 144 + b % 144, 2 - a);
                }
                else
                {
                    Form.m_DD[n * 144 + b % 144] = (sbyte)(a - 1);
                }
            }
            m_iDiaPF = -1;
            m_iDiaPos %= 144;
        }
        else if (a == 3)
        {
            setDiaStep(w, 7 - m_iDiaPS);
        }
        else if (a != 0)
        {
            m_bPointDia = m_bPointCmd = m_bFormDia = m_bFormCmd = 0;
            endCmd();
        }
        if (a != 0)
        {
            repaint();
        }
    }

    /// <summary>
    /// Draws the 144 slots d[i..i+143] on the grid of putDiaGraduation (0:00 to 12:00 above,
    /// 12:00 to 24:00 below): the open range m_iDiaPF..m_iDiaPos as a yellow bar, set slots as
    /// green bars over its lower part, the cursor slot framed in red, the hours every two hours, and
    /// the time of the cursor (and of the range start) in m_iWndDiaTime.
    /// </summary>
    public void putDiaData(sbyte[] d, int i)
    {
        int a, b, c = TUWnd.m_iaX[m_iWndDiaM] + m_iDiaSizeX * 3, y = TUWnd.m_iaY[m_iWndDiaM] + getFontSize() + m_iDiaSizeY, p = m_iDiaPos % 144;
        m_tug.setColor(0xE0C000);
        if (m_iDiaPF != -1)
        {
            b = m_iDiaPos < m_iDiaPF ? m_iDiaPos + 144 : m_iDiaPos;
            putDiaData_plan(y, c, m_iDiaPF, System.Math.Min(b, 143));
            if (b > 143)
            {
                putDiaData_plan(y, c, 0, b - 144);
            }
        }
        m_tug.setColor(0x40C040);
        for (a = 0; a < 144; a = b + 1)
        {
            for (b = a; b < 143 && d[i + a] != 0 && d[i + b + 1] != 0; b++)
            {
            }
            if (d[i + a] != 0)
            {
                putDiaData_plan(y + m_iDiaSizeY, c, a, b);
            }
        }
        m_tug.setColor(0xFF4040);
        a = c + p % 72 * m_iDiaSizeX;
        b = y + p / 72 * m_iDiaSizeY * 10;
        m_tug.m_g.drawRect(a, b, m_iDiaSizeX, m_iDiaSizeY * 4);
        m_tug.m_g.drawRect(a + 1, b + 1, m_iDiaSizeX - 2, m_iDiaSizeY * 4 - 2);
        m_tug.setColor(0xFFFFFF);
        m_tug.setFont(m_fontS);
        for (a = 0; a < 14; a += 2)
        {
            for (b = 0; b < 2; b++)
            {
                m_tug.m_g.drawString(new J_String((a + b * 12).ToString()), c + a * 6 * m_iDiaSizeX - m_iDiaSizeX, y + m_iDiaSizeY * (b * 10 + 4) + 2);
            }
        }
        m_tug.setFont(getDJFont());
        a = m_iDiaPF % 144;
        TUWnd.setString(m_iWndDiaTime, 0, new J_String((m_iDiaPF == -1 ? "" : string.Format("{0:00}:{1:00} to ", a / 6, a % 6 * 10)) + string.Format("{0:00}:{1:00}", p / 6, p % 6 * 10)));
        TUWnd2.put(m_iWndDiaTime);
    }
}
