/*
 * Six ways a camera's location constraint follows its target, numbered from zero.
 */
namespace AC
{
    public enum CameraLocConstrainType
    {
        TargetX,
        TargetZ,
	    TargetAcrossScreen,
		TargetIntoScreen,
	    SideScrolling,
	    TargetHeight
    }
}
