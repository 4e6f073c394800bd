/*
 * Whether 2D frames are mirrored, and which side copies which; None is the default.
 */
namespace AC
{
    public enum AC_2DFrameFlipping
    {
        None,
        LeftMirrorsRight,
        RightMirrorsLeft
    }
}
