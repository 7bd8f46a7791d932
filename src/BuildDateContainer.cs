using UnityEngine;

/// <summary>
/// Build information asset referenced by GameRoot: the build date is written into the asset when
/// the game is built; the version is set by GameRoot at start.
/// </summary>
public class BuildDateContainer : ScriptableObject
{
    [SerializeField]
    private string _buildDate;

    [SerializeField]
    private string _version;

    public string BuildDateString
    {
        get { return _buildDate; }
    }

    public string VersionString
    {
        get { return _version; }
        set { _version = value; }
    }
}
