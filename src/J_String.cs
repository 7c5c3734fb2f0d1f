/*
 * Wraps a .NET string as the runtime's byte string and converts it to and from UTF-8 sbyte data.
 * Arrays are read up to their first zero byte, pointers up to their terminator, and getBytes
 * returns the encoded bytes with no terminator added.
 */
using System.Text;

/// <summary>
/// Byte string of the phone runtime, held as a .NET string. Bytes are UTF-8.
/// </summary>
internal class J_String
{
    public string m_s = "";

    public J_String()
    {
    }

    public J_String(string s)
    {
        m_s = s ?? "";
    }

    public J_String(J_String s)
    {
        m_s = s == null ? "" : s.m_s;
    }

    public unsafe J_String(sbyte* s)
    {
        op_Assign(s);
    }

    /// <summary>
    /// The length is the index of the first zero, or the whole array if there is none. For example,
    /// { 65, 0, 66 } gives "A".
    /// </summary>
    public J_String(sbyte[] a) : this(a, 0, System.Array.IndexOf(a, (sbyte)0) < 0 ? a.Length : System.Array.IndexOf(a, (sbyte)0))
    {
    }

    public J_String(sbyte[] a, int off, int len)
    {
        byte[] b = new byte[len];
        // BlockCopy copies raw bits, so a negative sbyte such as -61 becomes the byte 195 before
        // decoding.
        System.Buffer.BlockCopy(a, off, b, 0, len);
        m_s = Encoding.UTF8.GetString(b);
    }

    public sbyte[] getBytes()
    {
        byte[] a = Encoding.UTF8.GetBytes(m_s);
        sbyte[] b = new sbyte[a.Length];
        System.Buffer.BlockCopy(a, 0, b, 0, a.Length);
        return b;
    }

    public unsafe void op_Assign(sbyte* s)
    {
        int a = 0;
        while (s != null && s[a] != 0)
        {
            a++;
        }
        // A null pointer gives an empty string instead of being read.
        m_s = s == null ? "" : new string(s, 0, a, Encoding.UTF8);
    }

    public override string ToString()
    {
        return m_s;
    }
}
