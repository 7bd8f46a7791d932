/*
 * ScriptableObject, created from the asset menu, that gathers character assets, two range
 * indicator prefabs, UI asset databases, the emoji and branding databases, and character, pet and
 * success-token manifests. Lookup methods scan the inspector lists linearly for a matching id and
 * return the first hit, or null when none matches. Manifest queries read CharacterData, which is
 * set through SetManifest or loaded from JSON. GetCharacterType and GetCharacterLookSlot reload it
 * from disk when its look parts are null; the tag and label checks do not.
 */
using System.Collections.Generic;
using System.IO;
using GalroLio;
using GalroLio.Assets;
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDB/Game Asset DB", fileName = "new GameAssetDB")]
public class GameAssetDB : ScriptableObject
{
    [Header("Characters")]
    public List<CharacterModelEntry> CharacterModels;
    public List<ColorStyle> CharacterSkinTones;
    public List<ColorStyle> CharacterHairColors;
    public List<ColorPalette> CharacterColorPalettes;
    public List<CharacterLookPart> CharacterLookParts;
    public List<CharacterIcon> CharacterIcons;

    [Header("Miscellaneous Prefabs")]
    public GameObject BuildRangeIndicator;
    public GameObject LogisticsRangeIndicator;

    [Header("UI")]
    public UIAssetDB UIAssets;
    public ProductModelAssets ProductModelAssets;
    public DynamicImageSettings DynamicImageSettings;

    public EmojiDB EmojiAssets;

    public BrandingAssetDB BrandingAssets;

    /// <summary>
    /// These relative paths are combined with Application.dataPath, so the ../ step climbs out of
    /// the data folder to reach the manifest and Mods folders.
    /// </summary>
    public const string CharacterDataPath = @"../manifest/CharacterData.json";
    public const string PetDataPath = @"../manifest/PetData.json";

    public const string SuccessTokenDataPath = @"../Mods/base/successtokens/successtokens.json";

    public CharacterDataManifest CharacterData;
    /// <summary>
    /// The pet and success-token manifests are hidden from the Inspector; within this class they
    /// are set only through SetManifest.
    /// </summary>
    [HideInInspector]
    public PetDataManifest PetData;
    [HideInInspector]
    public SuccessTokenDataManifest SuccessTokenData;

    public void LoadCharacterManifest_Test()
    {
        // Replaces CharacterData with whatever CharacterDataManifest.LoadJSON reads from the
        // character data file.
        CharacterData = CharacterDataManifest.LoadJSON(Path.Combine(Application.dataPath, CharacterDataPath));
    }
    public void SetManifest(CharacterDataManifest manifest)
    {
        CharacterData = manifest;
    }

    public void SetManifest(PetDataManifest manifest)
    {
        PetData = manifest;
    }

    public void SetManifest(SuccessTokenDataManifest manifest)
    {
        SuccessTokenData = manifest;
    }

    /// <summary>
    /// With duplicate ids, the first entry in the list wins; an unknown id returns null.
    /// </summary>
    public CharacterModelEntry GetCharacterModel(uint id)
    {
        for (int i = 0; i < CharacterModels.Count; ++i)
        {
            if (id == CharacterModels[i].Id)
                return CharacterModels[i];
        }
        return null;
    }

    public CharacterLookPart GetCharacterLookPart(ushort id)
    {
        for (int i = 0; i < CharacterLookParts.Count; ++i)
        {
            if (id == CharacterLookParts[i].Id)
                return CharacterLookParts[i];
        }
        return null;
    }

    public uint GetCharacterType(ushort id)
    {
        // When the look parts are missing, the manifest is reloaded from JSON first; the part is
        // then read by id and its CharacterType returned.
        if (CharacterData.CharacterLookParts == null)
        {
            CharacterData = CharacterDataManifest.LoadJSON(Path.Combine(Application.dataPath, CharacterDataPath));
        }

        return CharacterData.CharacterLookParts[id].CharacterType;
    }

    public CharacterLookSlot GetCharacterLookSlot(ushort id)
    {
        if (CharacterData.CharacterLookParts == null)
        {
            CharacterData = CharacterDataManifest.LoadJSON(Path.Combine(Application.dataPath, CharacterDataPath));
        }

        // The manifest stores the slot as a raw value, which is cast to CharacterLookSlot.
        return (CharacterLookSlot)CharacterData.CharacterLookParts[id].LookSlot;
    }

    public bool LookPartHasTag(ushort id, string tag)
    {
        // An empty tag counts as a match for any part; otherwise the part's tags are compared one
        // by one for an exact match.
        if (tag == string.Empty)
            return true;

        for (int i = 0; i < CharacterData.CharacterLookParts[id].Tags.Length; ++i)
        {
            var manifest = CharacterData.CharacterLookParts[id];
            if (manifest.Tags[i] == tag)
                return true;
        }
        return false;
    }

    public bool LookPartHasLabel(ushort id, string label)
    {
        // An empty label matches any part; otherwise the part's label must be exactly equal.
        if (label == string.Empty || CharacterData.CharacterLookParts[id].Label == label)
            return true;
        return false;
    }

    public Sprite GetCharacterPreview(ushort id)
    {
        for (int i = 0; i < CharacterModels.Count; ++i)
        {
            if (id == CharacterModels[i].Id)
                return CharacterModels[i].Preview;
        }
        return null;
    }

    public Sprite GetCharacterLookPartPreview(ushort id)
    {
        for (int i = 0; i < CharacterLookParts.Count; ++i)
        {
            if (id == CharacterLookParts[i].Id)
                return CharacterLookParts[i].Preview;
        }
        return null;
    }

    /// <summary>
    /// The palette is found by its PaletteID, not by its position in the list.
    /// </summary>
    public Sprite GetCharacterClothesColorPalette(ushort id)
    {
        for (int i = 0; i < CharacterColorPalettes.Count; ++i)
        {
            if (id == CharacterColorPalettes[i].PaletteID)
                return CharacterColorPalettes[i].PaletteImage;
        }
        return null;
    }

    /// <summary>
    /// Icons are keyed by GenderID, and null is returned when no icon has that id.
    /// </summary>
    public CharacterIcon GetCharacterIcon(int genderID)
    {
        for (int i = 0; i < CharacterIcons.Count; ++i)
        {
            if (genderID == CharacterIcons[i].GenderID)
                return CharacterIcons[i];
        }
        return null;
    }
}

/// <summary>
/// Serializable entry edited in the CharacterModels list; GetCharacterModel and GetCharacterPreview
/// match on its Id.
/// </summary>
[System.Serializable]
public class CharacterModelEntry
{
    public string Label;
    public uint Id;
    public GameObject Model;
    public Sprite Preview;
}

/// <summary>
/// Id is the key that GetCharacterLookPart and GetCharacterLookPartPreview match; those lookups do
/// not read AssetId.
/// </summary>
[System.Serializable]
public class CharacterLookPart
{
    public string AssetId;
    public ushort Id;
    public GameObject Model;
    public Sprite Preview;
}


/// <summary>
/// Serializable pairing of a task name and type id with an icon sprite, a TextMeshPro sprite asset
/// and that asset's id.
/// </summary>
[System.Serializable]
public class TaskSpriteEntry
{
    public string TaskName;
    public int TaskTypeID;
    public Sprite Icon;
    public TMPro.TMP_SpriteAsset GUISpriteAsset;
    public string GUISpriteAssetId;
}

/// <summary>
/// Serializable pairing of an asset id string with a model prefab.
/// </summary>
[System.Serializable]
public class ModelEntry
{
    public string AssetID;
    public GameObject Model;
}

[System.Serializable]
public class CharacterIcon
{
    public int GenderID;
    public Sprite Icon;
    public TMPro.TMP_SpriteAsset GUISpriteAsset;
    public string GUISpriteAssetId;
}

/// <summary>
/// A colour keyed by StyleID; this is the element type of the skin tone and hair colour lists.
/// </summary>
[System.Serializable]
public class ColorStyle
{
    public int StyleID;
    public Color StyleColor;
}

/// <summary>
/// A palette image keyed by PaletteID, which GetCharacterClothesColorPalette matches on.
/// </summary>
[System.Serializable]
public class ColorPalette
{
    public int PaletteID;
    public Sprite PaletteImage;
}
