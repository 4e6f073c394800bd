/*
 * Enumerates three cycle kinds, Language, CustomScript and Variable, numbered from zero.
 */
namespace AC
{
    public enum AC_CycleType
    {
        Language,
        CustomScript,
        Variable
    }
}
