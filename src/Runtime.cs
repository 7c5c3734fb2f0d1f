using System;
using System.IO;

/// <summary>
/// Calendar of the phone runtime over UTC milliseconds. get(4) year, get(5) month 1..12,
/// get(6) day of month, get(7) day of week 0..6 (Sunday 0).
/// </summary>
internal class Calendar
{
    private DateTime m_dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static Calendar getInstance()
    {
        return new Calendar();
    }

    public void setTimeInMillis(long t)
    {
        m_dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(t);
    }

    public int get(int f)
    {
        int a;
        switch (f)
        {
            case 4: a = m_dt.Year; break;
            case 5: a = m_dt.Month; break;
            case 6: a = m_dt.Day; break;
            default: a = (int)m_dt.DayOfWeek; break;
        }
        return a;
    }
}

/// <summary>
/// Big-endian reader like the phone runtime's. Reads past the end throw EndOfStreamException.
/// </summary>
internal class DataInputStream
{
    private readonly Stream m_st;

    public DataInputStream(Stream s)
    {
        m_st = s;
    }

    private long read(int n)
    {
        long a = 0;
        for (int b = 0; b < n; b++)
        {
            int c = m_st.ReadByte();
            if (c < 0)
            {
                throw new EndOfStreamException();
            }
            a = a << 8 | (long)c;
        }
        return a;
    }

    public sbyte readByte() => (sbyte)read(1);
    public short readShort() => (short)read(2);
    public int readInt() => (int)read(4);
    public long readLong() => read(8);
    public void close() => m_st.Close();
}

internal class DataOutputStream
{
    private readonly Stream m_st;

    public DataOutputStream(Stream s)
    {
        m_st = s;
    }

    private void write(long v, int n)
    {
        for (int a = n - 1; a >= 0; a--)
        {
            m_st.WriteByte((byte)(v >> a * 8));
        }
    }

    public void writeByte(int v) => write(v, 1);
    public void writeShort(int v) => write(v, 2);
    public void writeInt(int v) => write(v, 4);
    public void writeLong(long v) => write(v, 8);
    public void close() => m_st.Close();
}

internal class InputStream
{
    private readonly Stream m_st;

    public InputStream(Stream s)
    {
        m_st = s;
    }

    /// <summary>
    /// Fills as much of b as the stream gives and returns the count, or -1 at the end.
    /// </summary>
    public int read(sbyte[] b)
    {
        byte[] a = new byte[b.Length];
        int c = 0, d;
        while (c < a.Length && (d = m_st.Read(a, c, a.Length - c)) > 0)
        {
            c += d;
        }
        Buffer.BlockCopy(a, 0, b, 0, c);
        return c == 0 && b.Length > 0 ? -1 : c;
    }

    public void close() => m_st.Close();
}

/// <summary>
/// One named array of a save: exactly one of sb, sw, sdw, sqw is set.
/// </summary>
internal class MTP
{
    public J_String m_sName;
    public sbyte[] sb;
    public short[] sw;
    public int[] sdw;
    public long[] sqw;

    public MTP(string n)
    {
        m_sName = new J_String(n);
    }

    /// <summary>
    /// Byte size of the array.
    /// </summary>
    public int size()
    {
        int a = sb != null ? sb.Length : sw != null ? sw.Length * 2 : sdw != null ? sdw.Length * 4 : sqw != null ? sqw.Length * 8 : 0;
        return a;
    }
}

internal static class Math
{
    public static int sqrt(int n)
    {
        int a = n <= 0 ? 0 : (int)System.Math.Sqrt(n);
        return a;
    }
}

internal static partial class Module1
{
    public static uint timeGetTime()
    {
        return (uint)Environment.TickCount;
    }
}

internal struct HBITMAP__
{
}

internal static class TUJLib
{
    public static T[] arrayresize<T>(T[] a, int n)
    {
        T[] b = new T[n];
        Array.Copy(a, b, System.Math.Min(n, a.Length));
        return b;
    }

    /// <summary>
    /// Index of v in a, or -1.
    /// </summary>
    public static int searchIndex(int[] a, int v)
    {
        return Array.IndexOf(a, v);
    }

    /// <summary>
    /// Angle of the vector (dy, dx) in degrees 0..359, counter-clockwise from +x with y up.
    /// -1 for the zero vector.
    /// </summary>
    public static int getAngle360(int dy, int dx)
    {
        if (dy == 0 && dx == 0)
        {
            return -1;
        }
        int a = (int)System.Math.Round(System.Math.Atan2(dy, dx) * 180.0 / System.Math.PI);
        a = (a + 360) % 360;
        return a;
    }

    public static int getAngle360(int[] v)
    {
        return getAngle360(v[0], v[1]);
    }

    /// <summary>
    /// Nearest of 16 directions, 0..15, for an angle 0..359.
    /// </summary>
    public static int getAngle16from360(int d)
    {
        int a = (d * 16 + 180) / 360 % 16;
        return a;
    }

    /// <summary>
    /// Angle between two lines, ignoring their direction: 0..90.
    /// </summary>
    public static int diffAngle90(int a, int b)
    {
        int c = System.Math.Abs(a - b) % 180;
        if (c > 90)
        {
            c = 180 - c;
        }
        return c;
    }

    public static int getAngle(int fy, int fx, int ty, int tx)
    {
        return getAngle360(ty - fy, tx - fx);
    }

    public static int getLength(int fy, int fx, int ty, int tx)
    {
        return (int)System.Math.Sqrt((double)(ty - fy) * (ty - fy) + (double)(tx - fx) * (tx - fx));
    }
}
