/// <summary>
/// Names two sound entries by explicit integer values that are not contiguous.
/// </summary>
public enum AmbienceSounds
{
    SE_tetyoOpen = 31,
    SE_sentaku = 33
}
