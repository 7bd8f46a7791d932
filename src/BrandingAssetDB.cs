/*
 * ScriptableObject created from the asset menu that holds brand logo sprites, brand shape sprites
 * and brand colours.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDB/BrandingAssetDB", fileName = "new BrandingAssetDB")]

public class BrandingAssetDB : ScriptableObject
{
    public Sprite[] BrandLogos;
    public Sprite[] BrandShapes;
    public Color[] BrandColors;
}
