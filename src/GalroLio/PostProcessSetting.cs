/*
 * Post-processing presets: pause (0) and logistics (1).
 */
namespace GalroLio
{
    public enum PostProcessSetting
    {
        Pause = 0,
        Logistics = 1,
    }
}
