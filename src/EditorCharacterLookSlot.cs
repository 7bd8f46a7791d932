using GalroLio;

/// <summary>
/// Where the look slots split for the mesh builder: the slots before Clothes (hair, headwear,
/// glasses) are rigid models on the head bone, Clothes and the slots after it are skinned.
/// </summary>
public static class EditorCharacterLookSlot
{
    public const CharacterLookSlot Clothes = CharacterLookSlot.Face;
}
