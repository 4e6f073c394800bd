/*
 * Five directions, with None as zero and so the default value.
 */
namespace AC
{
    public enum AC_Direction
    {
		None,
		Up,
		Down,
		Left,
		Right
	}
}
