/// <summary>
/// Track commands: build (1), remove (2), junction timetable (3).
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// 1 while a select waits one frame, so that paint's putPlan prices the plan at the cursor.
    /// </summary>
    public int m_bRailAsk;

    /// <summary>
    /// The price the message window shows.
    /// </summary>
    public long m_lRailCost;

    /// <summary>
    /// Build: select picks the start point, then each select asks yes/no for the plan to the
    /// cursor (its price shows as the cursor moves); yes builds and goes on from the new end.
    /// Cancel drops the start point, then ends. Remove: select on a track tile removes it.
    /// Junction timetable: select on the tile of a junction's branch opens its timetable.
    /// </summary>
    public void frameRail(int ms)
    {
        int a;
        if (m_bPointDia != 0)
        {
            frameDia(m_iWndPointCmd);
        }
        else if (m_iCmdNow != 1)
        {
            a = checkCursorKeyM(ms);
            if (a == 1 && m_iCmdNow == 2)
            {
                if (getMapTyp(m_swa[1], m_swa[2]) == 4)
                {
                    removeRail();
                }
                else
                {
                    putMsg(new J_String("No track here"), 1500);
                }
                repaint();
            }
            else if (a == 1 && searchPointIndexM() == -1)
            {
                putMsg(new J_String("No junction branch on this tile"), 2000);
            }
            else if (a == 1)
            {
                openDia(m_iWndPointCmd, "Junction timetable: bar = branch");
            }
            else if (a == -1)
            {
                endCmd();
            }
        }
        else if (m_bYesNo != 0)
        {
            if (checkYesNoKey(0, 0) == 1)
            {
                constructRail();
            }
            m_lRailCost = -1;
        }
        else if (m_bRailAsk != 0)
        {
            m_bRailAsk = 0;
            if (m_sqwCost == 0)
            {
                putMsg(new J_String("Track cannot be built there"), 2000);
            }
            else
            {
                putMsg(new J_String(string.Format("Build for {0:N0}?", m_sqwCost)), 600000);
                startWndYesNo();
            }
            repaint();
        }
        else
        {
            a = checkCursorKeyR(ms);
            if (a == 1 && m_iFY == -1)
            {
                m_iFY = m_swa[3];
                m_iFX = m_swa[4];
                m_sqwCost = 0;
            }
            else if (a == 1)
            {
                m_bRailAsk = 1;
            }
            else if (a == -1)
            {
                if (m_iFY == -1)
                {
                    endCmd();
                }
                m_iFY = -1;
            }
            else if (m_iFY != -1 && (m_sqwCost != m_lRailCost || m_iMsgWait == 0 && m_sqwCost > 0))
            {
                m_lRailCost = m_sqwCost;
                putMsg(new J_String(m_sqwCost > 0 ? string.Format("Cost {0:N0}", m_sqwCost) : ""), m_sqwCost > 0 ? 600000 : 0);
                repaint();
            }
            else if (a != 0)
            {
                repaint();
            }
        }
    }
}
