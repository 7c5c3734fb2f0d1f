/// <summary>
/// Train commands (21: the train list) and the running of trains.
/// </summary>
internal partial class MainCanvas
{
    public void frameTrain(int ms)
    {
        if (checkCursorKeyM(ms) == -1)
        {
            endCmd();
        }
    }

    public int advanceTrain(int ms)
    {
        int[] a = advanceTrain_nextCount(ms);
        return a[0];
    }

    public int takeTrain_main(int y, int x, int l, int t)
    {
        return 0;
    }

    public void putTrainList()
    {
    }

    public void putTrainState()
    {
    }

    public void putBuyTrain()
    {
    }

    public void putTrains(Graphics g)
    {
    }
}
