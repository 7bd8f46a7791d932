/*
 * Renders a character portrait into a UI Image on demand: RenderIcon copies the inspector fields
 * into one DynamicCharacterImage request, and the generator named in the asset database's image
 * settings turns that request into a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;

public class CharacterIconTest : MonoBehaviour
{
    public Image Output = null;
    public GameAssetDB AssetDB = null;
    public uint Model = 0;
    public ushort SkinColor = 0;
    public ushort HairColor = 0;
    public ushort ClothingPalette = 0;
    public ushort[] LookPartIds;
    public GameObject BackgroundPrefab = null;
    public string AnimationName;
    public float AnimationTime = 0.0f;

    public float CameraHeight = 1.5f;
    public float CameraFrameSize = 0.5f;

    public void RenderIcon()
    {
        var request = new DynamicCharacterImage
        {
            AssetDB = AssetDB,
            Model = Model,
            SkinColor = SkinColor,
            HairColor = HairColor,
            ClothingPalette = ClothingPalette,
            LookPartIds = LookPartIds,
            BackgroundPrefab = BackgroundPrefab,
            AnimationName = AnimationName,
            AnimationTime = AnimationTime
        };

        // The generator comes from AssetDB's image settings, so AssetDB and Output must both be
        // assigned before RenderIcon runs.
        var generator = DynamicImageGenerator.GetGenerator(AssetDB.DynamicImageSettings.CharacterImageGenerator);
        Output.sprite = generator.GetImage(request);
    }
}
