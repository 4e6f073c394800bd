using UnityEngine;

namespace AC
{
	/// <summary>
	/// Which axis a camera rotates about. TargetX is 0 and the default; LookAtTarget is 4.
	/// </summary>
	public enum CameraRotConstrainType
	{
		/** The camera can only rotate around the X axis */
		TargetX,
		/** The camera can only rotate around the Z axis */
		TargetZ,
		/** The camera can only rotate around the axis that points across the screen */
		TargetAcrossScreen,
		/** The camera can only rotate around the axis that points into the screen */
		TargetIntoScreen,
		/** The camera can rotate in any way in order to "look at" the target */
		LookAtTarget
	}

}
