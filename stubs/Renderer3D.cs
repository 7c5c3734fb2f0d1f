// Stand-in for the phone runtime's 3D renderer and the OpenGL calls behind it: it is not the
// real renderer. Its classes hold what the game sets (vertex, colour and normal arrays,
// transforms, lights, the view); Graphics3D draws the rendered faces flat onto the 2D graphics
// of the frame, lights unused. The GL calls do nothing.
using System.Collections.Generic;
using SD = System.Drawing;

internal class Vector3D
{
    public float x, y, z;

    public Vector3D(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float getX() => x;
    public float getY() => y;
    public float getZ() => z;

    public void cross(Vector3D v)
    {
        float a = y * v.z - z * v.y, b = z * v.x - x * v.z, c = x * v.y - y * v.x;
        x = a;
        y = b;
        z = c;
    }
}

/// <summary>
/// Line segments (type 2) or faces of 3 (type 3) or 4 (type 4) vertices, with one colour and
/// one normal per face.
/// </summary>
internal class Primitive
{
    private readonly int m_iType, m_iSize;
    private readonly int[] m_iaVertex, m_iaColor, m_iaNormal;

    public Primitive(int type, int attr, int n)
    {
        m_iType = type;
        m_iSize = n;
        m_iaVertex = new int[n * type * 3];
        m_iaColor = new int[n];
        m_iaNormal = new int[n * 3];
    }

    public int getPrimitiveType() => m_iType;
    public int size() => m_iSize;
    public int[] getVertexArray() => m_iaVertex;
    public int[] getColorArray() => m_iaColor;
    public int[] getNormalArray() => m_iaNormal;

    /// <summary>
    /// Scales the vector at i to length 4096.
    /// </summary>
    public static void normalize(int[] v, int i)
    {
        double a = System.Math.Sqrt((double)v[i] * v[i] + (double)v[i + 1] * v[i + 1] + (double)v[i + 2] * v[i + 2]);
        if (a > 0)
        {
            for (int b = i; b < i + 3; b++)
            {
                v[b] = (int)(v[b] * 4096.0 / a);
            }
        }
    }
}

internal class Group
{
    public readonly List<Primitive> m_list = new List<Primitive>();

    public void addElement(Primitive p) => m_list.Add(p);
}

/// <summary>
/// A 3x4 matrix, row by row. translate, rotate (degrees about a unit axis) and scale multiply it
/// on the right; lookAt sets it to the view from eye to at.
/// </summary>
internal class Transform
{
    public float[] m = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };

    private void mul(params float[] b)
    {
        var a = new float[12];
        for (int i = 0; i < 12; i++)
        {
            int r = i / 4 * 4, c = i % 4;
            a[i] = m[r] * b[c] + m[r + 1] * b[4 + c] + m[r + 2] * b[8 + c] + (c == 3 ? m[i] : 0);
        }
        m = a;
    }

    public void translate(float x, float y, float z) => mul(1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z);
    public void scale(float x, float y, float z) => mul(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0);

    public void rotate(float x, float y, float z, float deg)
    {
        double r = deg * System.Math.PI / 180;
        float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r), t = 1 - c;
        mul(t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0, t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0, t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0);
    }

    public void lookAt(Vector3D eye, Vector3D at, Vector3D up)
    {
        Vector3D f = unit(new Vector3D(at.x - eye.x, at.y - eye.y, at.z - eye.z)), s = unit(new Vector3D(f.x, f.y, f.z)), u;
        s.cross(up);
        s = unit(s);
        u = new Vector3D(s.x, s.y, s.z);
        u.cross(f);
        m = new[] { s.x, s.y, s.z, -dot(s, eye), u.x, u.y, u.z, -dot(u, eye), -f.x, -f.y, -f.z, dot(f, eye) };
    }

    /// <summary>
    /// The point (w 1) or direction (w 0) moved by the matrix.
    /// </summary>
    public float[] apply(float x, float y, float z, float w) => new[] { m[0] * x + m[1] * y + m[2] * z + m[3] * w, m[4] * x + m[5] * y + m[6] * z + m[7] * w, m[8] * x + m[9] * y + m[10] * z + m[11] * w };

    private static float dot(Vector3D a, Vector3D b) => a.x * b.x + a.y * b.y + a.z * b.z;

    private static Vector3D unit(Vector3D a)
    {
        float b = (float)System.Math.Sqrt(dot(a, a));
        return new Vector3D(a.x / b, a.y / b, a.z / b);
    }
}

internal class Light
{
    public int m_iMode, m_iColor;
    public float m_fIntensity;
    public Vector3D m_vec;

    public void setMode(int m) => m_iMode = m;
    public void setColor(int c) => m_iColor = c;
    public void setIntensity(float i) => m_fIntensity = i;
    public void setVector(Vector3D v) => m_vec = v;
}

/// <summary>
/// Draws on the 2D graphics of the frame: a parallel projection through the view transform,
/// faces that look away left out, each face filled flat in its colour (sides darker), in
/// painter's order: first faces lying within 5 of the ground, lowest first, then the rest,
/// object by object from far to near.
/// </summary>
internal class Graphics3D
{
    public int m_iViewW, m_iViewH;
    public Transform m_trans;
    public readonly List<Light> m_lights = new List<Light>();
    private readonly TUGrph m_tug;
    private float m_fW, m_fH;
    private readonly List<(int, float, int, int, SD.PointF[])> m_faces = new List<(int, float, int, int, SD.PointF[])>();

    public Graphics3D(TUGrph g) => m_tug = g;

    /// <summary>
    /// w, h: the world size the frame shows.
    /// </summary>
    public void setParallelView(int w, int h)
    {
        m_iViewW = w;
        m_iViewH = h;
        var a = m_tug.m_g.m_g.VisibleClipBounds;
        m_fW = a.Width;
        m_fH = a.Height;
    }

    public void setTransform(Transform t) => m_trans = t;
    public void addLight(Light l, Transform t) => m_lights.Add(l);

    public void renderObject3D(object o, Transform t)
    {
        if (o is Group g)
        {
            foreach (var q in g.m_list)
            {
                renderObject3D(q, t);
            }
            return;
        }
        var p = (Primitive)o;
        t ??= new Transform();
        int n = p.getPrimitiveType();
        int[] v = p.getVertexArray(), c = p.getColorArray(), nv = p.getNormalArray();
        float d = m_trans.apply(t.m[3], t.m[7], t.m[11], 1)[2];
        for (int f = 0; f < p.size(); f++)
        {
            var a = new SD.PointF[n];
            float z = -1e9f, k = 1;
            for (int i = 0; i < n; i++)
            {
                int b = (f * n + i) * 3;
                float[] w = t.apply(v[b], v[b + 1], v[b + 2], 1), e = m_trans.apply(w[0], w[1], w[2], 1);
                z = System.Math.Max(z, w[2]);
                a[i] = new SD.PointF(m_fW / 2 + e[0] * m_fW / m_iViewW, m_fH / 2 - e[1] * m_fH / m_iViewH);
            }
            if (n > 2)
            {
                float[] w = t.apply(nv[f * 3] / 4096f, nv[f * 3 + 1] / 4096f, nv[f * 3 + 2] / 4096f, 0);
                if (m_trans.apply(w[0], w[1], w[2], 0)[2] <= 0)
                {
                    continue;
                }
                k = System.Math.Min(1, 0.7f + 0.3f * w[2] + 0.1f * w[0]);
            }
            m_faces.Add((z < 5 ? 0 : 1, z < 5 ? z : d, m_faces.Count, SD.Color.FromArgb((int)((c[f] >> 16 & 255) * k), (int)((c[f] >> 8 & 255) * k), (int)((c[f] & 255) * k)).ToArgb(), a));
        }
    }

    /// <summary>
    /// Ends the frame: clears the screen, draws the faces and forgets them and the lights.
    /// </summary>
    public void flushBuffer()
    {
        var g = m_tug.m_g.m_g;
        g.Clear(SD.Color.Black);
        m_faces.Sort();
        foreach (var f in m_faces)
        {
            using var a = new SD.SolidBrush(SD.Color.FromArgb(f.Item4));
            if (f.Item5.Length > 2)
            {
                g.FillPolygon(a, f.Item5);
            }
            else
            {
                using var b = new SD.Pen(a, 2);
                g.DrawLine(b, f.Item5[0], f.Item5[1]);
            }
        }
        m_faces.Clear();
        m_lights.Clear();
    }
}

/// <summary>
/// The GL context of the canvas.
/// </summary>
internal class TUGL
{
    public System.IntPtr m_hDC;
}

internal static partial class Module1
{
    public static System.IntPtr g_hRC;

    public static int wglMakeCurrent(System.IntPtr dc, System.IntPtr rc) => 1;
    public static void glClear(uint mask) { }
    public static void glLoadIdentity() { }
}
