/*
 * Five slider kinds: Speech, Music, SFX, CustomScript and FloatVariable, numbered from zero.
 */
namespace AC
{
	public enum AC_SliderType
	{
		Speech,
		Music,
		SFX,
		CustomScript,
		FloatVariable
	}
}
