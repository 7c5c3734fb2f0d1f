/*
 * Runs online login and ranking against RankServer on a loopback port and plays the title, login
 * and end-of-game screens through keys. Text input is given the way GameWindow.askText gives it: a
 * zero-terminated UTF-8 buffer is passed to processIMEEvent, and a frame follows. The server and
 * its URL are static, so every test shares one server and the state it keeps.
 */
using Xunit;

public class OnlineTests
{
    private static string m_sUrl;

    /// <summary>
    /// Starts the server stand-in once on a free loopback port and points the game at it.
    /// </summary>
    private static MainCanvas start()
    {
        // Port 0 asks the system for a free port. The listener is closed again so that RankServer
        // can open that port.
        if (m_sUrl == null)
        {
            var a = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            a.Start();
            m_sUrl = "http://localhost:" + ((System.Net.IPEndPoint)a.LocalEndpoint).Port + "/";
            a.Stop();
            RankServer.start(m_sUrl);
        }
        HttpConnection.m_sServer = m_sUrl;
        var b = Play.start();
        // Online, then two selects, reaches state 5, the login screen.
        Play.key(b, 1);
        Play.key(b, 4);
        Play.key(b, 4);
        Assert.Equal(5, b.m_iState);
        return b;
    }

    /// <summary>
    /// Gives the text input the window opened the text s.
    /// </summary>
    private static unsafe void type(MainCanvas mc, string s)
    {
        // Text is given only after the canvas has asked for it by setting m_b2IME to 1.
        Assert.Equal(1, MainCanvas.m_b2IME);
        fixed (sbyte* a = new J_String(s + "\0").getBytes())
        {
            mc.processIMEEvent(a);
        }
        mc.frame(16);
    }

    private static void login(MainCanvas mc, string id, string pass)
    {
        // Select opens input for the ID row, and one row down selects the password row. The last
        // select sends both.
        Play.key(mc, 4);
        type(mc, id);
        Play.key(mc, 1);
        Play.key(mc, 4);
        type(mc, pass);
        Play.key(mc, 1);
        Play.key(mc, 4);
        mc.frame(16);
    }

    private static string text(int w, int r) => TUW_Text.m_sa[TUWnd.getText(w, r)].m_s;

    [Fact]
    public void LoginEndOfGameEntryAndRanking()
    {
        var a = start();
        login(a, "ann", "pw");
        Assert.Equal(1, a.m_bLogin);
        Assert.Equal(2, a.m_iState);
        Play.key(a, 4);
        Play.key(a, 4);
        // Setting the time and funds makes the next frame end the game, which is state 12.
        a.m_la[0] = 165542400000L;
        a.m_la[1] = 987654321L;
        a.frame(16);
        Assert.Equal(12, a.m_iState);
        Play.key(a, 4);
        Assert.Equal(13, a.m_iState);
        Play.key(a, 4);
        type(a, "Ann's line");
        Play.key(a, 1);
        Play.key(a, 4);
        Assert.Equal(14, a.m_iState);
        // The score in m_la[4] is funds plus assets.
        Assert.Equal(a.m_la[1] + a.m_la[3], a.m_la[4]);
        Assert.Contains("987,654,321  Ann's line", text(a.m_iWndRank, 1));
        Play.key(a, 4);
        Assert.Equal(15, a.m_iState);
        Assert.StartsWith("Your score 987,654,321 is number 1", text(a.m_iWndRankResultMain, 0));
        Play.key(a, 4);
        Assert.Equal(2, a.m_iState);
        Play.key(a, 4);
        Play.key(a, 4);
        a.m_la[0] = 165542400000L;
        a.frame(16);
        // A second ended game that is not entered shows "Press select" in row 6, and select goes
        // back to the title.
        Assert.Equal("Press select", text(a.m_iWndRank, 6));
        Play.key(a, 4);
        Assert.Equal(2, a.m_iState);
    }

    [Fact]
    public void EmptyFieldOrWrongPasswordIsRefused()
    {
        var a = start();
        // With no server set, the empty password is still refused with a message, so this check
        // runs without a request.
        HttpConnection.m_sServer = null;
        login(a, "bob", "");
        Assert.Equal(5, a.m_iState);
        Assert.Equal("Enter an ID and a password", text(a.m_iWndMsg, 0));
        a = start();
        // After bob has logged in with "one", logging in with "two" is refused.
        login(a, "bob", "one");
        Assert.Equal(1, a.m_bLogin);
        a = start();
        login(a, "bob", "two");
        Assert.Equal(0, a.m_bLogin);
        Assert.Equal(5, a.m_iState);
        Assert.Equal("Wrong ID or password", text(a.m_iWndMsg, 0));
    }
}
