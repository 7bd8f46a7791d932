/*
 * Keeps game settings in a static name-to-text map. Initialize fills it first from Defaults and
 * then from the process command line, so an argument overrides its default. Lookups go by plain
 * name or by SettingFields value, whose enum name is the key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores the game settings for the client to use.
/// (This handler has extra defaults it will use when no setting property is defined). 
/// </summary>
public class GameSettings
{

    /// <summary>
    /// Index = SettingFields value as an index. Value = Default value of parameter.
    /// </summary>
    public static readonly string[] Defaults = new string[] {
        "false",         // console
        "false",         // log_messages
        "false",         // log_states
        "false",         // log_srv_file
        "false",         // log_srv_console
        "true",          // start_srv 
        "",              // srv_args 
        "#00000000",     // grid
        "",
        "",
        "",
        ""
    };

    /// <summary>
    /// Shared by all callers and never cleared, so calling Initialize again reapplies defaults and
    /// arguments over existing entries.
    /// </summary>
    private static Dictionary<string, string> _data = new Dictionary<string, string>();

    /// <summary>
    /// Gets the given Setting, if exists.
    /// </summary>
    /// <param name="settingName"></param>
    /// <returns></returns>
    public static string GetSetting(string settingName)
    {
        if (_data.ContainsKey(settingName))
        {
            return _data[settingName];
        }
        // A missing setting and one set to an empty value both return an empty string;
        // SettingExists tells them apart.
        return string.Empty;
    }

    /// <summary>
    /// Gets the given Setting, if exists.
    /// </summary>
    public static string GetSetting(SettingFields setting)
    {
        string nameAsString = setting.ToString();
        if (_data.ContainsKey(nameAsString))
        {
            return _data[nameAsString];
        }
        return string.Empty;
    }

    /// <summary>
    /// Initialized the settings handler, filing in missing fields with default values. 
    /// Finally checks for and applies any settings from command line arguments.
    /// </summary>
    public static void Initialize()
    {
        FillInDefaults();
        ParseCmdLineArguments();
    }

    /// <summary>
    /// Returns whether a setting exists in the project.
    /// </summary>
    public static bool SettingExists(string settingName)
    {
        return _data.ContainsKey(settingName);
    }

    /// <summary>
    /// Returns whether a setting exists in the project.
    /// </summary>
    public static bool SettingExists(SettingFields setting)
    {
        return _data.ContainsKey(setting.ToString());
    }

    /// <summary>
    /// Fills the settings with their default values.
    /// </summary>
    private static void FillInDefaults()
    {
        // Set all settings to their default value, so we don't have to worry about missing ones..
        for (int i = 0; i < Defaults.Length; i++)
        {
            // Entries are matched to SettingFields by position and keyed by the enum name, so the
            // order of Defaults must follow the enum.
            _data[((SettingFields)i).ToString()] = Defaults[i];
        }
    }

    /// <summary>
    /// Reads and parses the application arguments, using them as the settings.
    /// </summary>
    private static void ParseCmdLineArguments()
    {
        // The first element is the program path, which ends up as a key with an empty value.
        List<string> arguments = new List<string>(System.Environment.GetCommandLineArgs());

        for (int i = 0; i < arguments.Count; i++)
        {
            // Lowercased and split at the first '=' only: "Grid=#FF0000FF" stores key "grid" with
            // value "#ff0000ff", and "a=b=c" keeps "b=c" as the value. Keys therefore match only
            // lowercase enum names.
            string[] keyValue = arguments[i].ToLower().Split(new char[] { '=' }, 2);
            if (keyValue.Length > 1)
            {
                _data[keyValue[0]] = keyValue[1];
            }
            else
            {
                // A bare flag such as "console" is stored with an empty value, which still makes
                // SettingExists true.
                _data[keyValue[0]] = string.Empty;
            }
        }
    }
}
