/*
 * Keeps this RectTransform's height locked to its width at a fixed ratio. Start replaces the ratio
 * with the texture's ratio when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FixedAspectRatio : MonoBehaviour
{
    public RawImage rawImage;
    public float aspectRatio = 16.0f / 9.0f; // 16:9の比率
    private RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();

        if (rawImage != null && rawImage.texture != null)
        {
            // For example, a 1920x1080 texture gives about 1.778, the same as 16:9.
            aspectRatio = (float)rawImage.texture.width / rawImage.texture.height;
        }
    }

    void Update()
    {
        if (rectTransform != null)
        {
            float width = rectTransform.rect.width;
            // Runs every frame, so the height follows width changes. For example, width 800 at
            // 16:9 gives height 450.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width / aspectRatio);
        }
    }
}
