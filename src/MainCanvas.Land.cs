/// <summary>
/// Land commands: buy (31) and sell (32) a rectangle.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Cursor tile (y*256+x) of the price shown.
    /// </summary>
    private int m_iLandYX;

    /// <summary>
    /// Picks the start corner, then the other corner with the price shown, then asks yes/no.
    /// Cancel steps back one stage.
    /// </summary>
    public void frameLand(int ms)
    {
        int a;
        if (m_bYesNo != 0)
        {
            a = checkYesNoKey(0, 0);
            if (a == 1)
            {
                selectLand(m_iCmdNow == 31 ? 0 : -3);
                m_iFY = -1;
                m_iFT = 0;
                m_iMsgWait = 0;
            }
            repaint();
        }
        else if (m_iFT == 0)
        {
            a = checkCursorKeyM(ms);
            if (a == 1)
            {
                m_iFY = m_swa[1];
                m_iFX = m_swa[2];
                m_iFT = 1;
            }
            else if (a == -1)
            {
                endCmd();
            }
        }
        else
        {
            a = checkCursorKeyM(ms);
            if (a == -1)
            {
                m_iFY = -1;
                m_iFT = 0;
                m_iMsgWait = 0;
                repaint();
                return;
            }
            if (m_iMsgWait != 0 && m_iLandYX == m_swa[1] * 256 + m_swa[2] && a == 0)
            {
                return;
            }
            m_iLandYX = m_swa[1] * 256 + m_swa[2];
            selectLand(m_iCmdNow == 31 ? -1 : -2);
            repaint();
            if (m_sqwCost == 0L)
            {
                putMsg(new J_String(m_iCmdNow == 31 ? "No land to buy" : "No owned land"), 60000);
            }
            else
            {
                putMsg(new J_String(string.Format(m_iCmdNow == 31 ? "Buy for {0:N0}" : "Sell for {0:N0}", m_iCmdNow == 31 ? m_sqwCost : m_sqwCost * 95L / 100L)), 60000);
                if (a == 1)
                {
                    startWndYesNo();
                }
            }
        }
    }

    /// <summary>
    /// selectRegion from the start corner to the cursor with s, or for 0 and -3 buyTochi and
    /// sellTochi. Their marks go to the back buffer, which the next paint covers.
    /// </summary>
    public void selectLand(int s)
    {
        if (s == 0)
        {
            buyTochi();
        }
        else if (s == -3)
        {
            sellTochi();
        }
        else
        {
            selectRegion(m_iFY, m_iFX, m_swa[1], m_swa[2], s);
        }
    }
}
