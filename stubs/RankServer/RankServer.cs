// Stand-in for the game's ranking and login server: a small HTTP server on loopback.
// It makes an account on the first login of an ID and checks the password after; it keeps the
// posted scores in memory and answers the ranking from them.
// Start: RankServer.exe http://127.0.0.1:<port>/ (the address that Railway.exe.config names).
// A request is a form post of id, pass, apl, cmd (login, rank, entry) and, for entry, name and
// score. The answer is a first line "OK" or "NG" (an entry adds its rank and the count of
// scores), then the best five scores, one "score<TAB>name" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class RankServer
{
    private static readonly Dictionary<string, string> m_acc = new Dictionary<string, string>();
    private static readonly List<KeyValuePair<long, string>> m_score = new List<KeyValuePair<long, string>>();

    public static void Main(string[] args)
    {
        start(args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Listens on the prefix p on a thread of its own.
    /// </summary>
    public static HttpListener start(string p)
    {
        var a = new HttpListener();
        a.Prefixes.Add(p);
        a.Start();
        new Thread(() =>
        {
            while (a.IsListening)
            {
                try
                {
                    serve(a.GetContext());
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return a;
    }

    private static void serve(HttpListenerContext c)
    {
        var a = new Dictionary<string, string>();
        foreach (string b in new StreamReader(c.Request.InputStream).ReadToEnd().Split('&'))
        {
            string[] d = b.Split(new[] { '=' }, 2);
            a[Uri.UnescapeDataString(d[0])] = d.Length > 1 ? Uri.UnescapeDataString(d[1].Replace('+', ' ')) : "";
        }
        byte[] e;
        lock (m_acc)
        {
            e = Encoding.UTF8.GetBytes(answer(a));
        }
        c.Response.ContentType = "text/plain; charset=utf-8";
        c.Response.OutputStream.Write(e, 0, e.Length);
        c.Response.Close();
    }

    private static string get(Dictionary<string, string> f, string k)
    {
        return f.TryGetValue(k, out string a) ? a : "";
    }

    private static string answer(Dictionary<string, string> f)
    {
        string a = get(f, "id"), b = get(f, "pass"), c = get(f, "cmd"), d;
        long e;
        if (c == "login" && a != "" && b != "" && !m_acc.ContainsKey(a))
        {
            m_acc[a] = b;
        }
        bool g = m_acc.TryGetValue(a, out string h) && h == b;
        if (c == "entry" && g && long.TryParse(get(f, "score"), out e))
        {
            d = "OK " + (m_score.Count(x => x.Key > e) + 1) + " " + (m_score.Count + 1);
            m_score.Add(new KeyValuePair<long, string>(e, get(f, "name")));
            m_score.Sort((x, y) => y.Key.CompareTo(x.Key));
        }
        else
        {
            d = c == "rank" || c == "login" && g ? "OK" : "NG";
        }
        return d + "\n" + string.Concat(m_score.Take(5).Select(x => x.Key + "\t" + x.Value + "\n"));
    }
}
