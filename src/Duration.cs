/// <summary>
/// A time span in seconds, written as minutes and seconds, such as "1:05.25".
/// </summary>
public struct Duration
{
    public float mSeconds;

    public Duration(float seconds)
    {
        mSeconds = seconds;
    }

    public override string ToString()
    {
        int minutes = (int)(mSeconds / 60f);
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1:00.00}", minutes, mSeconds - minutes * 60);
    }
}
