/// <summary>
/// Holds one compile-time constant, k_iInvalidIndex, whose value is -1.
/// </summary>
public static class Constants
{
    public const int k_iInvalidIndex = -1;
}
