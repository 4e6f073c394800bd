/*
 * A camera shake may translate, rotate, or both; Translate is the zero default.
 */
namespace AC
{
    public enum CameraShakeEffect
    {
        Translate,
        Rotate,
        TranslateAndRotate
    }
}
