// Stand-in for Unity's Application: paths set by the host (EngineHost), Quit ends the player after this frame.
namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_QuitRequested;

        public static string dataPath
        {
            get { return EngineHost.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return EngineHost.DataPath + "/StreamingAssets"; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        // Nothing is opened.
        public static void OpenURL(string url)
        {
        }

        // Nothing is captured.
        public static void CaptureScreenshot(string filename)
        {
        }

        // OnApplicationQuit is sent at the end of the frame; then EngineHost.QuitRequested is true.
        public static void Quit()
        {
            s_QuitRequested = true;
        }
    }
}
