/*
 * Editor-only asset that exposes the game settings as inspector fields and turns each back into
 * the text form GameSettings uses.
 */
using UnityEngine;

/// <summary>
/// Contains additional parameters for local testing in Unity editor. 
/// </summary>
[CreateAssetMenu(menuName = "Game Settings (UNITY_EDITOR)", fileName = "GameSettings (UNITY_EDITOR)")]
public class GameSettingsInEditor : ScriptableObject
{
    [Header("Console Settings")]
    public bool EnableConsole;

    [Header("Backend Settings")]
    public bool StartServer;
    public string ServerArguments;

    [Header("Logging Options")]
    public bool LogMessages;
    public bool LogStates;
    public bool LogServerToFile;
    public bool LogServerToConsole;

    [Header("View Options")]
    public Color GridColor;

    /// <summary>
    /// Booleans become lowercase "true" or "false", like the Defaults strings. The grid colour
    /// becomes '#' plus eight hex digits in RRGGBBAA order, so fully transparent black gives
    /// "#00000000". Settings with no case here return an empty string.
    /// </summary>
    public string GetSetting(SettingFields setting)
    {
        switch (setting)
        {
            case SettingFields.console:
                return (EnableConsole) ? "true" : "false";
            case SettingFields.log_messages:
                return (LogMessages) ? "true" : "false";
            case SettingFields.log_states:
                return (LogStates) ? "true" : "false";
            case SettingFields.log_srv_file:
                return (LogServerToFile) ? "true" : "false";
            case SettingFields.log_srv_console:
                return (LogServerToConsole) ? "true" : "false";
            case SettingFields.start_srv:
                return (StartServer) ? "true" : "false";
            case SettingFields.srv_args:
                return (ServerArguments); 
            case SettingFields.grid:
                return "#" + ColorUtility.ToHtmlStringRGBA(GridColor);
            default:
                return string.Empty;
        }
    }
}
