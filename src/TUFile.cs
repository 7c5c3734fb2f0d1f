using System;
using System.IO;
using System.Net;
using System.Text;

internal static class TUFile
{
    /// <summary>
    /// The form post of a request to the server: ID, password, application and command,
    /// then the parameters prm, already in form encoding.
    /// </summary>
    public static void getPostHed(ref J_String a, J_String id, J_String pass, J_String apl, J_String cmd, J_String prm)
    {
        a = new J_String("id=" + Uri.EscapeDataString(id.m_s) + "&pass=" + Uri.EscapeDataString(pass.m_s) + "&apl=" + Uri.EscapeDataString(apl.m_s) + "&cmd=" + Uri.EscapeDataString(cmd.m_s) + "&" + prm);
    }
}

/// <summary>
/// One post to the ranking and login server, whose address is the environment variable
/// RAILWAY_SERVER or else the setting RankServer of Railway.exe.config. connect sends the
/// request and keeps the answer, which openInputStream reads.
/// </summary>
internal class HttpConnection
{
    public static string m_sServer = Environment.GetEnvironmentVariable("RAILWAY_SERVER") ?? System.Configuration.ConfigurationManager.AppSettings["RankServer"];
    public readonly J_String m_sPost;
    public byte[] m_baAnswer = new byte[0];

    public HttpConnection(J_String s)
    {
        m_sPost = s;
    }

    public void connect()
    {
        var a = (HttpWebRequest)WebRequest.Create(m_sServer);
        byte[] b = Encoding.UTF8.GetBytes(m_sPost.m_s);
        a.Method = "POST";
        a.ContentType = "application/x-www-form-urlencoded";
        using (Stream c = a.GetRequestStream())
        {
            c.Write(b, 0, b.Length);
        }
        using (WebResponse d = a.GetResponse())
        using (var e = new MemoryStream())
        {
            d.GetResponseStream().CopyTo(e);
            m_baAnswer = e.ToArray();
        }
    }

    public InputStream openInputStream() => new InputStream(new MemoryStream(m_baAnswer));

    public void close()
    {
    }
}
