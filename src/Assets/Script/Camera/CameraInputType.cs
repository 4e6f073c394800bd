/*
 * Two camera input responses: eased movement or movement at a constant speed.
 */
namespace AC
{
    public enum CameraInputType
    {
		Easing,
		ConstantSpeed
    }
}
