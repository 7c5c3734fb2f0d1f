/// <summary>
/// The function menu (settings, save) and the loading of saved games.
/// </summary>
internal partial class MainCanvas
{
    public void openFunc(int n)
    {
    }

    public void frameFunc()
    {
        closeCmd();
    }

    public void saveGame(int slot, int mode)
    {
    }

    public void loadGame(int slot)
    {
        putMsg(new J_String("No saved game"), 2000);
        repaint();
    }
}
