/*
 * Three aspect-ratio modes: nothing enforced, one fixed ratio, or a range.
 */
namespace AC
{
    public enum AspectRatioEnforcement
    {
        NoneEnforced,
        Fixed,
        Range
    }
}
