// Stand-in for Unity's device classes: one display of 1920x1080 (as Screen), no cursor to draw, no graphics device.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        // Nothing is drawn.
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public class Display
    {
        public static Display[] displays = { new Display() };

        public int renderingWidth
        {
            get { return 1920; }
        }

        public int renderingHeight
        {
            get { return 1080; }
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// This value is only stored; nothing here waits for a vertical blank, as Unity does when
        /// it is 1 or more.
        /// </summary>
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public static Rendering.GraphicsDeviceType graphicsDeviceType
        {
            get { return Rendering.GraphicsDeviceType.Null; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "Null Device"; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}
