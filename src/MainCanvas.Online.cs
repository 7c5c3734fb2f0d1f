using System;

/// <summary>
/// Login, the end of the game and the ranking. The server's answer is a first line "OK" or
/// "NG" (a score entry adds its rank and the count of scores), then the best five scores, one
/// "score&lt;TAB&gt;name" a line.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Chosen row of the login screen: 0 the yes/no window, 1 ID, 2 password.
    /// </summary>
    public int m_iLoginY;

    /// <summary>
    /// What the text input is for: 1 ID, 2 password, 3 nickname.
    /// </summary>
    public int m_iIMEFor;

    public void startLogin()
    {
        m_iState = 5;
        m_iLoginY = 1;
        TUWnd2.m_ia2Pos[m_iWndYesNo] = 0;
        selectLogin();
    }

    /// <summary>
    /// Highlights the chosen row of the login screen; the yes/no window keeps its choice.
    /// </summary>
    public void selectLogin()
    {
        int a = TUWnd2.m_ia2Pos[m_iWndYesNo];
        TUWnd2.select(m_iWndTitleLogin, m_iLoginY == 0 ? -1 : m_iLoginY + 3);
        TUWnd2.select(m_iWndYesNo, m_iLoginY == 0 ? a : -1);
        TUWnd2.m_ia2Pos[m_iWndYesNo] = a;
        repaint();
    }

    public void frameLogin()
    {
        int a, b;
        string[] c;
        if (m_iState == 6)
        {
            c = post("login", "");
            m_bLogin = c != null && c[0] == "OK" ? 1 : 0;
            if (m_bLogin != 0)
            {
                setTitle(2, m_iWndTitleMenu);
                putMsg(new J_String("Logged in as " + toString(LoginID)), 2000);
            }
            else
            {
                m_iState = 5;
                putMsg(new J_String(c == null ? "No connection to the server" : "Wrong ID or password"), 2000);
            }
            repaint();
            return;
        }
        if (takeIME() != 0)
        {
            return;
        }
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1)
        {
            m_iLoginY = (m_iLoginY + (m_sbaKey[0] == 1 ? 2 : 1)) % 3;
            selectLogin();
        }
        if (m_iLoginY == 0 && (m_sbaKey[2] == 1 || m_sbaKey[3] == 1))
        {
            TUWnd2.select(m_iWndYesNo, 1 - TUWnd2.m_ia2Pos[m_iWndYesNo]);
            repaint();
        }
        if (m_bMouseMove != 0)
        {
            m_bMouseMove = 0;
            a = TUWnd.getRow(m_iWndTitleLogin, m_iMouseY, m_iMouseX);
            b = TUWnd.getRow(m_iWndYesNo, m_iMouseY, m_iMouseX);
            if (a >= 4 || b >= 0)
            {
                m_iLoginY = a >= 4 ? a - 3 : 0;
                TUWnd2.m_ia2Pos[m_iWndYesNo] = b >= 0 ? b : TUWnd2.m_ia2Pos[m_iWndYesNo];
                selectLogin();
            }
        }
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            if (m_iLoginY != 0)
            {
                startIME(m_iLoginY, m_iLoginY == 1 ? toString(LoginID) : null);
            }
            else if (TUWnd2.m_ia2Pos[m_iWndYesNo] != 0)
            {
                setTitle(4, m_iWndTitleSonotaA);
            }
            else if (LoginID[0] == 0 || LoginPass[0] == 0)
            {
                putMsg(new J_String("Enter an ID and a password"), 2000);
            }
            else
            {
                putMsg(new J_String("Logging in..."), 0);
                m_iState = 6;
            }
            repaint();
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            setTitle(4, m_iWndTitleSonotaA);
        }
        if (m_iState != 5)
        {
            m_iLoginY = 1;
            selectLogin();
        }
    }

    /// <summary>
    /// Asks the window for a text for field f (m_iIMEFor), starting from s.
    /// </summary>
    public void startIME(int f, J_String s)
    {
        m_iIMEFor = f;
        m_sIME.m_s = s == null ? "" : s.m_s;
        m_b2IME = 1;
    }

    /// <summary>
    /// Takes the text the window returned into its field. Returns 1 while text input is under way
    /// or was just taken.
    /// </summary>
    public int takeIME()
    {
        int a = m_b2IME != 0 ? 1 : 0;
        if (m_b2IME == 3)
        {
            if (m_iIMEFor == 3)
            {
                m_sNickName = new J_String(m_sIME);
                TUWnd.setString(m_iWndEntryMain, 2, m_sNickName);
            }
            else
            {
                setSByteA(m_iIMEFor == 1 ? LoginID : LoginPass, m_sIME);
            }
            m_b2IME = 0;
            repaint();
        }
        return a;
    }

    /// <summary>
    /// Sends command c with the form parameters p to the server. Returns the lines of the answer,
    /// or null without one.
    /// </summary>
    public unsafe string[] post(string c, string p)
    {
        J_String a = null;
        HttpConnection b;
        string[] d = null;
        fixed (sbyte* e = new J_String("railway\0").getBytes(), f = new J_String(c + "\0").getBytes())
        {
            getPostHed(ref a, e, f, new J_String(p));
        }
        b = new HttpConnection(a);
        try
        {
            saveGameNet_read_close(b);
            d = System.Text.Encoding.UTF8.GetString(b.m_baAnswer).Split('\n');
        }
        catch (Exception)
        {
        }
        return d;
    }

    public void endGame()
    {
        m_iState = 12;
        putDT();
        setRank(post("rank", ""));
        startWndYesNo();
        repaint();
    }

    /// <summary>
    /// Writes the score of this game and the best five of the answer a into the ranking window.
    /// </summary>
    public void setRank(string[] a)
    {
        int b;
        string[] c;
        TUWnd2.setRows(m_iWndRank, 7);
        TUWnd.setString(m_iWndRank, 0, new J_String("Ranking - your score: " + (m_la[1] + m_la[3]).ToString("N0")));
        for (b = 1; b < 6; b++)
        {
            c = a != null && b < a.Length ? a[b].Split('\t') : new string[1];
            TUWnd.setString(m_iWndRank, b, new J_String(c.Length > 1 ? string.Format("{0}. {1,15:N0}  {2}", b, long.Parse(c[0]), c[1]) : a == null && b == 1 ? "No connection to the server" : ""));
        }
        TUWnd.setString(m_iWndRank, 6, new J_String(m_iState == 12 && m_la[4] < m_la[1] + m_la[3] ? "Enter the ranking?" : "Press select"));
    }

    public void frameOnline()
    {
        int a;
        long b = m_la[1] + m_la[3];
        string[] c, d;
        if (takeIME() != 0)
        {
            return;
        }
        if (m_iState == 12 && m_la[4] < b)
        {
            a = checkYesNoKey(0, 0);
            if (a == 1)
            {
                m_iState = 13;
                TUWnd.setString(m_iWndEntryMain, 2, m_sNickName);
                openWnd(m_iWndEntryCmd);
                repaint();
            }
            else if (a != 0)
            {
                setTitle(2, m_iWndTitleMenu);
            }
        }
        else if (m_iState == 13)
        {
            a = checkWndKey(m_iWndEntryCmd);
            if (a == 1 || a == 2 && (m_sNickName == null || m_sNickName.m_s == ""))
            {
                startIME(3, m_sNickName);
            }
            else if (a == 2)
            {
                c = post("entry", "name=" + Uri.EscapeDataString(m_sNickName.m_s) + "&score=" + b);
                d = c?[0].Split(' ');
                m_la[4] = d != null && d[0] == "OK" ? b : m_la[4];
                m_iState = 14;
                setRank(c);
                TUWnd.setString(m_iWndRankResultMain, 0, new J_String(d == null ? "No connection to the server" : d[0] != "OK" ? "Entry refused: log in first" : "Your score " + b.ToString("N0") + " is number " + d[1] + " of " + d[2]));
                repaint();
            }
            else if (a != 0)
            {
                m_iState = 12;
                startWndYesNo();
                repaint();
            }
        }
        else if (m_iState == 15)
        {
            if (checkWndKey(m_iWndRankResultCmd) != 0)
            {
                setTitle(2, m_iWndTitleMenu);
            }
        }
        else if (m_sbaKey[4] == 1 || m_sbaKey[5] == 1 || isMouseClickL() != 0 || m_iMouseR == 1)
        {
            if (m_iState == 14)
            {
                setTitle(15, m_iWndRankResultCmd);
            }
            else
            {
                setTitle(2, m_iWndTitleMenu);
            }
        }
    }
}
