using GalroLio.GUI;
using UnityEngine;

/// <summary>
/// The generators that render character, pet and product images, and the backgrounds and poses a
/// character portrait is drawn with.
/// </summary>
[CreateAssetMenu(menuName = "AssetDB/Dynamic Image Settings", fileName = "new DynamicImageSettings")]
public class DynamicImageSettings : ScriptableObject
{
    [Header("Generator Prefabs")]
    public DynamicImageGenerator CharacterImageGenerator;
    public DynamicImageGenerator PetImageGenerator;
    public DynamicImageGenerator ProductIconGenerator;

    [Header("Portraits")]
    public GameObject[] Backgrounds;
    public AnimationFrame[] Poses;

    /// <summary>
    /// A frame of an animation state: the pose a portrait holds.
    /// </summary>
    [System.Serializable]
    public class AnimationFrame
    {
        public string AnimationState;
        public float AnimationTime;
    }
}
