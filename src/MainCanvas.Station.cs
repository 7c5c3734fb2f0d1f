/// <summary>
/// Station commands: building (11), platform (12), remove platform (13), remove building (14),
/// station information (15), platform timetable (16).
/// </summary>
internal partial class MainCanvas
{
    public void frameStation(int ms)
    {
        // b and c hold the cursor row and column, read before any command changes m_swa.
        int a, b = m_swa[1], c = m_swa[2];
        string d = null;
        // While the station window is open, it takes every key until its command is used. After
        // that comes the platform timetable, and only then the map cursor.
        if (m_bStation != 0)
        {
            if (checkWndKey(m_iWndStationCmd) != 0)
            {
                m_bStation = 0;
                repaint();
            }
            return;
        }
        if (m_bFormDia != 0)
        {
            frameDia(m_iWndFormCmd);
            return;
        }
        a = checkCursorKeyM(ms);
        // -1 from the cursor keys ends the command. Only a result of 1 acts on the tile, and any
        // other value just waits.
        if (a == -1)
        {
            endCmd();
            return;
        }
        if (a != 1)
        {
            return;
        }
        switch (m_iCmdNow)
        {
            case 11:
                // A station building may only go on tile types 0 to 3.
                if (getMapTyp(b, c) > 3)
                {
                    d = "Can't build a station here";
                }
                else if (constructStation() == -1)
                {
                    d = "No more stations";
                }
                break;
            case 12:
                if (constructForm() == -1)
                {
                    d = "A platform needs straight track beside a station building";
                }
                break;
            case 13:
                if (searchFormIndex() == -1)
                {
                    d = "No platform here";
                }
                else
                {
                    removeForm();
                }
                break;
            case 14:
                // a is reused to hold the station of the cursor tile.
                a = searchStationIndex();
                if (getMapTyp(b, c) != 8)
                {
                    d = "No station building here";
                }
                else if (Station.count(StBuild.m_st, a) == 1 && Station.count(Form.m_st, a) > 0)
                {
                    d = "Remove the station's platforms first";
                }
                else
                {
                    removeStBuild();
                }
                break;
            case 16:
                if (searchFormIndex() == -1)
                {
                    d = "No platform here";
                }
                else
                {
                    openDia(m_iWndFormCmd, "Platform timetable: bar = pass");
                }
                break;
            // Any command not listed above, 15 included, opens the station window for the station
            // under the cursor.
            default:
                if (searchStIndex() == -1)
                {
                    d = "No station here";
                }
                else
                {
                    m_bStation = 1;
                    putStationState(m_iWndStationName);
                    openWnd(m_iWndStationCmd);
                }
                break;
        }
        // At most one message is shown per key, and the map is repainted whether or not a message
        // is shown.
        if (d != null)
        {
            putMsg(new J_String(d), 2000);
        }
        repaint();
    }

    /// <summary>
    /// Writes the name of the cursor tile's station into window w and its passengers and demand
    /// into m_iWndStationState.
    /// </summary>
    public void putStationState(int w)
    {
        int a = searchStIndex();
        // With no station under the cursor, nothing is written and both windows keep their old
        // text.
        if (a == -1)
        {
            return;
        }
        TUWnd.setString(w, 0, Station.getName(a));
        string[] b = { "This month", "Last month", "Home demand", "Office demand" };
        // The values are in the same order as the labels in b.
        int[] c = { Station.m_PTM[a], Station.m_PLM[a], Station.m_PDH[a], Station.m_PDO[a] };
        for (a = 0; a < 4; a++)
        {
            // Each label is left-aligned in 14 characters and each number right-aligned in 8.
            TUWnd.setString(m_iWndStationState, a, new J_String(string.Format("{0,-14}{1,8}", b[a], c[a])));
        }
    }

    /// <summary>
    /// Draws station buildings' and platforms' marks on the 2D map: a frame inside each building
    /// tile and a bar on each side of the track along each platform.
    /// </summary>
    public void putForms(Graphics g)
    {
        int a, b, c, d, f = m_iBlockSize;
        m_tug.setColor(0xFFFFFF);
        for (a = 0; a < StBuild.size(); a++)
        {
            if (StBuild.isValid(a) != 0)
            {
                // The frame starts a quarter of a tile in from the tile's left and top and is half
                // a tile wide.
                g.drawRect(getSXfromMX(StBuild.m_mx[a]) + f / 4, getPYfromMY(StBuild.m_my[a]) - f * 3 / 4, f / 2, f / 2);
            }
        }
        for (a = 0; a < Form.size(); a++)
        {
            if (Form.isValid(a) == 0)
            {
                continue;
            }
            int[] r = Rail.getFormRYX(a);
            b = Form.m_rail[a];
            c = Rail.m_iTY[b] - Rail.m_iFY[b];
            d = Rail.m_iTX[b] - Rail.m_iFX[b];
            b = TUJLib.getLength(0, 0, c, d);
            // c and d are the rail's direction scaled to a length of 40. (d, -c) is perpendicular
            // to it, so each bar lies 40 units to one side of the platform point. For a rail along
            // x, c = 0 and d = 40, so the bars run from x - 40 to x + 40 at y - 40 and y + 40.
            c = c * 40 / b;
            d = d * 40 / b;
            foreach (int s in new[] { -1, 1 })
            {
                int y = r[0] + s * d, x = r[1] - s * c;
                m_tug.drawLineD(getSXfromRX(x - d), getPYfromRY(y - c), getSXfromRX(x + d), getPYfromRY(y + c), System.Math.Max(2, f / 6));
            }
        }
    }
}
