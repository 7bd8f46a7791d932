/*
 * Holds character appearance data from JSON: counts of skin tones, hair colors and color palettes,
 * plus character and look-part entries keyed by integer ID, loaded from a file path or a JSON
 * string.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

[System.Serializable]
public class CharacterDataManifest
{
    public byte NumSkinTones;
    public byte NumHairColors;
    public byte NumColorPalettes;
    
    public Dictionary<int, CharacterManifest> Characters;
    public Dictionary<int, CharacterLookPartManifest> CharacterLookParts;

    public static CharacterDataManifest LoadJSON(string path)
    {
        // The whole file is read as text first, so exceptions from File.ReadAllText, such as a
        // missing file, reach the caller before any parsing happens.
        var json = File.ReadAllText(path);
        return Deserialize(json);
    }

    public static CharacterDataManifest Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<CharacterDataManifest>(json);
    }
}
