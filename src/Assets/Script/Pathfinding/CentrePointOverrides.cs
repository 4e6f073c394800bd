/*
 * Three override scopes: facing and icon position together, or either one alone.
 */
namespace AC
{
	public enum CentrePointOverrides
	{
		FacingAndIconPosition,
		FacingPositionOnly,
		IconPositionOnly
	}
}
