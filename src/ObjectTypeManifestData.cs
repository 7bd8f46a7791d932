/// <summary>
/// An object type of the game data manifest as an info item's type. Info items are told apart by
/// comparing these references.
/// </summary>
public class ObjectTypeManifestData
{
}
