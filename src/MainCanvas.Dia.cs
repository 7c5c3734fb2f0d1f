/// <summary>
/// Timetables of junctions and platforms.
/// </summary>
internal partial class MainCanvas
{
    public void putDiaData(sbyte[] d, int i)
    {
    }
}
