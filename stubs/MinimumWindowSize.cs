// Stand-in for the Windows window hook that keeps the player's window from shrinking below a size:
// there is no window here, so it only keeps the size, readable.
public static class MinimumWindowSize
{
    public static int width { get; private set; }
    public static int height { get; private set; }

    public static void Set(int minWidth, int minHeight)
    {
        width = minWidth;
        height = minHeight;
    }

    public static void Reset()
    {
        width = 0;
        height = 0;
    }
}
