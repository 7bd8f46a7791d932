/*
 * Formats a count of seconds as zero-padded minutes and seconds wrapped in TextMeshPro mspace
 * tags, so 125.7 gives 02 and 05.
 */
namespace GalroLio.GUI
{
    using UnityEngine;

    public static class TimeFormatter
    {
        public static string FromSeconds(float time)
        {
            int minutes = Mathf.FloorToInt(time / 60);
            int seconds = Mathf.FloorToInt(time - minutes * 60);

            return $"<mspace=2em>{minutes:00}<mspace=1em>:<mspace=2em>{seconds:00}";
        }
    }
}
