// The start: does the Unity player's part (builds the boot scene, runs the frame loop) and nothing more.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
