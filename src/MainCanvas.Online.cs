/// <summary>
/// Login, the end of the game and the ranking.
/// </summary>
internal partial class MainCanvas
{
    public void startLogin()
    {
    }

    public void frameLogin()
    {
    }

    public void endGame()
    {
        m_iState = 12;
        repaint();
    }

    public void frameOnline()
    {
    }
}
