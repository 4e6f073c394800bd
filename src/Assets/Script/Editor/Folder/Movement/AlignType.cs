/*
 * Two alignment modes: Y-axis rotation only, or copy the full rotation.
 */
namespace AC
{
	public enum AlignType
	{
		YAxisOnly,
		CopyFullRotation
	}
}
