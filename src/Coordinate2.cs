using System;

/// <summary>
/// A tile position or size on the grid, as the game code keeps it; engineflats.Coordinate2 is the
/// read-only view of the same pair inside a flatbuffer. The fields are public so content data can
/// fill them by name.
/// </summary>
[Serializable]
public struct Coordinate2
{
    public int X;
    public int Y;

    public Coordinate2(int x, int y)
    {
        X = x;
        Y = y;
    }

    public static Coordinate2 operator +(Coordinate2 a, Coordinate2 b)
    {
        return new Coordinate2(a.X + b.X, a.Y + b.Y);
    }

    public static Coordinate2 operator -(Coordinate2 a, Coordinate2 b)
    {
        return new Coordinate2(a.X - b.X, a.Y - b.Y);
    }

    public static bool operator ==(Coordinate2 a, Coordinate2 b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(Coordinate2 a, Coordinate2 b)
    {
        return !(a == b);
    }

    /// <summary>
    /// The tile that holds the point: both components are floored, so (-0.5, 1.9) gives (-1, 1).
    /// </summary>
    public static implicit operator Coordinate2(UnityEngine.Vector2 v)
    {
        return new Coordinate2((int)Math.Floor(v.x), (int)Math.Floor(v.y));
    }

    /// <summary>
    /// Grid shapes are laid out in the local x/y plane, so the tile becomes (X, Y, 0).
    /// </summary>
    public static implicit operator UnityEngine.Vector3(Coordinate2 c)
    {
        return new UnityEngine.Vector3(c.X, c.Y, 0f);
    }

    public override bool Equals(object obj)
    {
        return obj is Coordinate2 other && this == other;
    }

    public override int GetHashCode()
    {
        return X * 397 ^ Y;
    }
}
