using System;

/// <summary>
/// The user's settings from the settings window (audio, UI scale, vSync, auto-pause). They are
/// kept in PlayerPrefs, so they hold for every profile and are there before a profile is chosen.
/// The setting objects exist once LoadSettings has run.
/// </summary>
public static class GlobalSettings
{
    public static Setting<bool> VSync { get; private set; }
    public static Setting<bool> AutoPause { get; private set; }
    public static Setting<bool> AutoPauseDesign { get; private set; }
    public static Setting<float> UIScale { get; private set; }
    public static Setting<float> TooltipScale { get; private set; }
    public static Setting<float> AudioMaster { get; private set; }
    public static Setting<float> AudioMusic { get; private set; }
    public static Setting<float> AudioSound { get; private set; }

    /// <summary>
    /// Reads every setting from PlayerPrefs; a setting that was never stored gets its default.
    /// </summary>
    public static void LoadSettings()
    {
        VSync = BoolSetting("settings_vsync", true);
        AutoPause = BoolSetting("settings_autopause", false);
        AutoPauseDesign = BoolSetting("settings_autopause_design", false);
        UIScale = FloatSetting("settings_ui_scale", 1f, true);
        TooltipScale = FloatSetting("settings_tooltip_scale", 1f, false);
        AudioMaster = FloatSetting("settings_audio_master", 1f, false);
        AudioMusic = FloatSetting("settings_audio_music", 1f, false);
        AudioSound = FloatSetting("settings_audio_sound", 1f, false);
    }

    private static Setting<bool> BoolSetting(string key, bool defaultValue)
    {
        return new Setting<bool>(key, defaultValue, false, value => value ? 1 : 0, stored => stored != 0);
    }

    /// <summary>
    /// PlayerPrefs keeps ints here, so a float is stored as its bit pattern and comes back exactly.
    /// </summary>
    private static Setting<float> FloatSetting(string key, float defaultValue, bool revertable)
    {
        return new Setting<float>(key, defaultValue, revertable, BitConverter.SingleToInt32Bits, BitConverter.Int32BitsToSingle);
    }
}
