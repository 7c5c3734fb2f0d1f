/// <summary>
/// Track commands: build (1), remove (2), junction timetable (3).
/// </summary>
internal partial class MainCanvas
{
    public void frameRail(int ms)
    {
        if (checkCursorKeyM(ms) == -1)
        {
            endCmd();
        }
    }
}
