// Stand-in for Unity's Screen: one display resolution, 1920x1080; SetResolution keeps the values it is given.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get
            {
                Resolution resolution = new Resolution();
                resolution.width = 1920;
                resolution.height = 1080;
                resolution.refreshRate = 60;
                return resolution;
            }
        }

        public static Resolution[] resolutions
        {
            get { return new[] { currentResolution }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once here, while Unity switches resolution only when the
            // current frame ends.
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // Unlike Unity, preferredRefreshRate is ignored here.
            SetResolution(width, height, fullscreen);
        }
    }
}
