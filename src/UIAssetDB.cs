/*
 * Holds UI outline and palette colors in a ScriptableObject asset, created from the editor menu
 * entry declared below.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDB/UI Asset DB", fileName = "new UIAssetDB")]
public class UIAssetDB : ScriptableObject
{
    [Header("UI Colors")]
    public Color InRangeOutlineColor;
    public Color OutOfRangeOutlineColor;
    public Color HoverRepresentationOutlineColor;

    public Color SelectableOutlineColor = Color.cyan;
    public Color HoverSelectableOutlineColor = Color.green;

    /// <summary>
    /// Color32 channels from 0 to 255 become Color values divided by 255, e.g. Brown's 61 gives
    /// about 0.24.
    /// </summary>
    public Color Brown = new Color32(61, 51, 39, 255);
    public Color Turquoise = new Color32(104, 188, 163, 255);
    public Color TurquoiseBright = new Color32(140, 255, 220, 255);
    public Color Red = new Color32(200, 54, 15, 255);
    public Color Orange = new Color32(229, 104, 20, 255);
}
