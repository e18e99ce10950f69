/*
 * Grid basics: directions, block kinds and an integer 3D position with value equality and
 * addition, plus helpers that turn a direction into a one-space offset and compare anchors.
 * Player.DoMove adds the GetOffset of the chosen direction to the block's position.
 */
using System.Collections.Generic;

public enum Direction
{
    kUp,
    kRight,
    kDown,
    kLeft,
    kInvalid,
}

public enum PushType
{
    kNone,
}

public enum BlockType
{
    kTetra,
    kOcta,
    kSpace,
}

[System.Serializable]
public struct IntVector3
{
    public int x;
    public int y;
    public int z;

    public IntVector3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static IntVector3 operator +(IntVector3 a, IntVector3 b)
    {
        return new IntVector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static bool operator ==(IntVector3 a, IntVector3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(IntVector3 a, IntVector3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is IntVector3 && this == (IntVector3)obj;
    }

    public override int GetHashCode()
    {
        // Each axis is multiplied by its own constant and the results are XORed. Equal positions
        // always hash equal, as Dictionary and HashSet need alongside Equals. Overflow wraps,
        // since the code is unchecked.
        return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}

public static class TriGridUtl
{
    /// <summary>
    /// One space in each direction: up and down along y, right and left along x.
    /// </summary>
    public static IntVector3 GetOffset(Direction dir)
    {
        switch (dir)
        {
            case Direction.kUp: return new IntVector3(0, 1, 0);
            case Direction.kRight: return new IntVector3(1, 0, 0);
            case Direction.kDown: return new IntVector3(0, -1, 0);
            case Direction.kLeft: return new IntVector3(-1, 0, 0);
        }
        // kInvalid, or any other value, gives a zero offset, so a move in that direction keeps the
        // position.
        return new IntVector3();
    }

    public static bool IsSameAnchor(IntVector3 anchor1, IntVector3 anchor2)
    {
        // Anchors match only when all three coordinates do.
        return anchor1 == anchor2;
    }
}
