/// <summary>
/// The 3D set-up for putMap3D.
/// </summary>
internal partial class MainCanvas
{
    /// <summary>
    /// Keeps the 3D ground block of tile (y, x) up to date.
    /// </summary>
    public void setGround3D(int y, int x)
    {
    }
}
