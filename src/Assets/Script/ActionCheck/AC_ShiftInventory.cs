/*
 * Two shift directions; ShiftPrevious is zero and therefore the default value.
 */
namespace AC
{
	public enum AC_ShiftInventory
	{
		/** Previous */
		ShiftPrevious,		
		/** Next */
		ShiftNext
	}
}
