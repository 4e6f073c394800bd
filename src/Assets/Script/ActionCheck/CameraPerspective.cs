/*
 * Three camera perspectives with explicit values 0 to 2; TwoD is the default.
 */
namespace AC
{
	public enum CameraPerspective
	{
		TwoD = 0,
		TwoPointFiveD = 1,
		ThreeD = 2
	}
}
