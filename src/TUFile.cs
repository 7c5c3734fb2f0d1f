internal static class TUFile
{
    public static void getPostHed(ref J_String a, J_String id, J_String pass, J_String apl, J_String cmd, J_String prm)
    {
        a = new J_String("id=" + id + "&pass=" + pass + "&apl=" + apl + "&cmd=" + cmd + "&" + prm);
    }
}

internal class HttpConnection
{
    public void connect() { }
    public InputStream openInputStream() => new InputStream(new System.IO.MemoryStream());
    public void close() { }
}
