using engineflats;
using FlatBuffers;
using UnityEngine;

public class TileTransformStateRepresentation : MonoBehaviour
{
    /// <summary>
    /// Indexed by TileTransformRotation cast to int, so the order must match that enum. Each step
    /// subtracts 90 degrees of yaw.
    /// </summary>
    public static readonly float[] Rotations = { 0.0f, 270.0f, 180.0f, 90.0f };

    /// <summary>
    /// Position of the tile on the layout (NOT in world coordinates)
    /// </summary>
    public int PositionX { get; private set; }

    /// <summary>
    /// Position of the tile on the layout (NOT in world coordinates)
    /// </summary>
    public int PositionY { get; private set; }

    /// <summary>
    /// Update current state using new state information.
    /// </summary>
    public void UpdateState(TileTransformState state)
    {
        // PositionX and PositionY keep layout cell coordinates. The transform gets the world
        // position.
        var pos = state.Position.Value;
        PositionX = pos.X;
        PositionY = pos.Y;

        transform.position = GetWorldPositionFromTileTransform(state);
        transform.rotation = GetWorldRotationFromTileTransform(state);
    }

    /// <summary>
    /// Get world position given the tile transform state
    /// </summary>
    public static Vector3 GetWorldPositionFromTileTransform(TileTransformState state)
    {
        // Centres the object in its cell, and layout Y becomes world Z. For example, cell (3, 5)
        // gives world (3.5, 0, 5.5).
        return new Vector3(state.Position.Value.X + 0.5f, 0f, state.Position.Value.Y + 0.5f);
    }

    /// <summary>
    /// Get world position of a vertex that is offsetted from the current tile transform, given the current tile transform state
    /// </summary>
    /// <param name="state">Current tile transform state</param>
    /// <param name="offset">Offset vertex from current position, relative to current transform</param>
    public static Vector3 GetWorldPositionFromTileTransform(TileTransformState state, Coordinate2 offset)
    {
        // The offset turns with the tile's rotation before it is added to the cell centre.
        Vector3 worldOffset = Quaternion.Euler(0,Rotations[(int)state.Rotation], 0) * new Vector3(offset.X, 0, offset.Y);
        return GetWorldPositionFromTileTransform(state) + worldOffset;
    }

    /// <summary>
    /// Get world rotation given the tile transform state
    /// </summary>
    public static Quaternion GetWorldRotationFromTileTransform(TileTransformState state)
    {
        return Quaternion.Euler(0f, Rotations[(int)state.Rotation], 0f);
    }

    /// <summary>
    /// Get local position from a world position of a TileTransform
    /// </summary>
    public static Coordinate2 GetLocalPositionFromTileTransform(TileTransformState state, Vector3 worldPos)
    {
        // Measured from the cell corner without the 0.5 centring, unlike
        // GetWorldPositionFromTileTransform.
        Vector3 localPos = new Vector3(worldPos.x - state.Position.Value.X, 0f, worldPos.z - state.Position.Value.Y);

        // find out what positionVector represents in the original coordinate system
        localPos = Quaternion.Euler(0, -Rotations[(int)state.Rotation], 0) * localPos;

        // Rotating about the cell corner flips which side of an axis a cell lies on. The flipped
        // axes round up instead of down.
        switch ((TileTransformRotation)state.Rotation)
        {
            case (TileTransformRotation.Degree270):
                return new Coordinate2(Mathf.FloorToInt(localPos.x), Mathf.CeilToInt(localPos.z));
            case (TileTransformRotation.Degree180):
                return new Coordinate2(Mathf.CeilToInt(localPos.x), Mathf.CeilToInt(localPos.z));
            case (TileTransformRotation.Degree90):
                return new Coordinate2(Mathf.CeilToInt(localPos.x), Mathf.FloorToInt(localPos.z));
            default:
                return new Coordinate2(Mathf.FloorToInt(localPos.x), Mathf.FloorToInt(localPos.z));
        }
    }


}
