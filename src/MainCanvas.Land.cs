/// <summary>
/// Land commands: buy (31) and sell (32) a rectangle.
/// </summary>
internal partial class MainCanvas
{
    public void frameLand(int ms)
    {
        if (checkCursorKeyM(ms) == -1)
        {
            endCmd();
        }
    }
}
