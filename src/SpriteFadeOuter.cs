/*
 * Fades this object's SpriteRenderer linearly from alpha 1 toward 0 over fadeDuration seconds,
 * starting on the first Update. SetAlpha jumps to a value, and fading then continues from there.
 * SetAlphaLast sets a value and stops the fade, since isStop is never cleared.
 */
using AC;
using UnityEngine;

public class SpriteFadeOuter : MonoBehaviour
{
    public float fadeDuration = 2.0f; // フェードが完了するまでの時間
    private float fadeSpeed;
    private float currentAlpha = 1.0f;
    private bool isFading = false;

    private SpriteRenderer spriteRenderer;

    private bool isStop = false;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            Debug.LogError("SpriteRendererコンポーネントが見つかりません。");
            // Disabling stops Update from running against a null renderer.
            enabled = false;
        }
        // A duration of 2 gives 0.5 alpha per second, about 0.0083 per frame at 60 fps. A duration
        // of 0 gives infinity, so the alpha clamps to 0 on the first frame.
        fadeSpeed = 1.0f / fadeDuration;
    }

    
    void Update()
    {
        if (isStop) return;
        currentAlpha -= fadeSpeed * Time.deltaTime;
        currentAlpha = Mathf.Clamp01(currentAlpha);
        SetAlpha(currentAlpha);
    }

    public void SetAlpha(float alpha)
    {
        currentAlpha = Mathf.Clamp01(alpha);
        Color color = spriteRenderer.color;
        color.a = currentAlpha;
        spriteRenderer.color = color;
    }

    public void SetAlphaLast(float alpha)
    {
        currentAlpha = Mathf.Clamp01(alpha);
        Color color = spriteRenderer.color;
        color.a = currentAlpha;
        spriteRenderer.color = color;
        isStop = true;
    }
}
