/// <summary>
/// Station commands: building (11), platform (12), remove platform (13), remove building (14),
/// station information (15), platform timetable (16).
/// </summary>
internal partial class MainCanvas
{
    public void frameStation(int ms)
    {
        if (checkCursorKeyM(ms) == -1)
        {
            endCmd();
        }
    }

    public void putStationState(int w)
    {
    }

    /// <summary>
    /// Draws station buildings' and platforms' marks on the 2D map.
    /// </summary>
    public void putForms(Graphics g)
    {
    }
}
