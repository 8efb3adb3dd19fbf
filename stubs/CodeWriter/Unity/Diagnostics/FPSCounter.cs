// Stands in for the framework's on-screen FPS counter (CodeWriter.Unity.Diagnostics); this stand-in draws nothing, so showing it does nothing.
namespace CodeWriter.Unity.Diagnostics
{
    public static class FPSCounter
    {
        public static void Show() { }
    }
}
