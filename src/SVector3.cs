/// <summary>
/// A Vector3 that the save file can hold.
/// </summary>
[System.Serializable]
public struct SVector3
{
    public float x;
    public float y;
    public float z;

    public static SVector3 zero { get { return new SVector3(); } }
}
