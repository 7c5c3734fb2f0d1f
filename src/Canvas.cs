/// <summary>
/// Screen of the phone runtime. The window sets its size, key bits and mouse, and shows what
/// paint draws.
/// </summary>
internal class Canvas
{
    public int m_iWidth, m_iHeight;
    public int m_iKeypad;
    public int m_iKeyLatch;
    public bool m_bRepaintReq = true;
    public readonly TUGL m_gl = new TUGL();

    public int getWidth()
    {
        return m_iWidth;
    }

    public int getHeight()
    {
        return m_iHeight;
    }

    public void repaint()
    {
        m_bRepaintReq = true;
    }

    /// <summary>
    /// The keys held now, and those pressed since the last call even if let go already.
    /// </summary>
    public int getKeypadState()
    {
        int a = m_iKeypad | m_iKeyLatch;
        m_iKeyLatch = 0;
        return a;
    }

    public virtual unsafe void processIMEEvent(sbyte* s)
    {
    }
}
