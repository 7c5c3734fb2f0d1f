// Stand-in for the phone runtime's 3D renderer and the OpenGL calls behind it: it is not the
// real renderer. Its classes hold what the game sets (vertex, colour and normal arrays,
// transforms, lights, the view) and Graphics3D counts what is rendered; nothing is drawn.
using System.Collections.Generic;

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
/// Faces of 3 (type 3) or 4 (type 4) vertices, with one colour and one normal per face.
/// </summary>
internal class Primitive
{
    private readonly int m_iType, m_iSize;
    private readonly int[] m_iaVertex, m_iaColor, m_iaNormal;

    public Primitive(int type, int attr, int n)
    {
        m_iType = type;
        m_iSize = n;
        m_iaVertex = new int[n * (type == 3 ? 9 : 12)];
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
                v[b] = (int)(v[b] * 4096 / a);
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
/// A list of the operations set on it, in order.
/// </summary>
internal class Transform
{
    public readonly List<float[]> m_ops = new List<float[]>();

    public void translate(float x, float y, float z) => m_ops.Add(new[] { 0f, x, y, z });
    public void rotate(float x, float y, float z, float deg) => m_ops.Add(new[] { 1f, x, y, z, deg });
    public void scale(float x, float y, float z) => m_ops.Add(new[] { 2f, x, y, z });
    public void lookAt(Vector3D eye, Vector3D at, Vector3D up) => m_ops.Add(new[] { 3f, eye.x, eye.y, eye.z, at.x, at.y, at.z, up.x, up.y, up.z });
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

internal class Graphics3D
{
    public int m_iViewW, m_iViewH, m_iRendered, m_iFlushed;
    public Transform m_trans;
    public readonly List<Light> m_lights = new List<Light>();

    public void setParallelView(int w, int h)
    {
        m_iViewW = w;
        m_iViewH = h;
    }

    public void setTransform(Transform t) => m_trans = t;
    public void addLight(Light l, Transform t) => m_lights.Add(l);

    public void renderObject3D(object o, Transform t)
    {
        m_iRendered++;
    }

    /// <summary>
    /// Ends the frame: forgets its lights and counts it.
    /// </summary>
    public void flushBuffer()
    {
        m_lights.Clear();
        m_iFlushed++;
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
