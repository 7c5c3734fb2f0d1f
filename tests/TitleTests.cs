/*
 * Walks the title screen from Play.start. Keys 1 and 0 move the menu position m_ia2Pos, key 4
 * enters the chosen row's state, and key 5 returns to the state it came from. A mouse click picks
 * the row under it in the same way.
 */
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleMenuLeadsToItsSubMenusAndBack()
    {
        var a = Play.start();
        Assert.Equal(2, a.m_iState);
        Play.key(a, 1);
        Assert.Equal(1, TUWnd2.m_ia2Pos[a.m_iWndTitleMenu]);
        Play.key(a, 4);
        Assert.Equal(4, a.m_iState);
        Play.key(a, 5);
        Assert.Equal(2, a.m_iState);
        Play.key(a, 1);
        Play.key(a, 0);
        Assert.Equal(0, TUWnd2.m_ia2Pos[a.m_iWndTitleMenu]);
        Play.key(a, 4);
        // Row 0 leads to state 3, and from there row 1 leads to state 7.
        Assert.Equal(3, a.m_iState);
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Equal(7, a.m_iState);
        Play.key(a, 5);
        Assert.Equal(3, a.m_iState);
    }

    [Fact]
    public void MouseChoosesTheRowUnderItAndClickPicks()
    {
        var a = Play.start();
        int w = a.m_iWndTitleMenu, h = TUWnd.getRowHeight();
        // Clicking at the top plus one and a half row heights hits the middle of row 1, the row
        // key 1 chose earlier, so state 4 follows.
        Play.click(a, TUWnd.m_iaY[w] + h + h / 2, TUWnd.m_iaX[w] + 4);
        Assert.Equal(4, a.m_iState);
    }
}
