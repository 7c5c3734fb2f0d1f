// Skeleton: the platform members of Rail come with the stations issue.
internal static partial class Rail
{
    public static int addForm(int my, int mx) => -1;
    public static int[] getFormRYX(int n) => new int[2];
    public static int getFormAngle360(int n) => 0;
}
