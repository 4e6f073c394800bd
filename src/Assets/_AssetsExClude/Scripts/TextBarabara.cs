/*
 * Scatters each character of a TextMeshPro label to a random offset and keeps every character
 * shaking in rotation. Start and Restart fill the shared offset list and start the looping shakes.
 * Update then reapplies each stored offset scaled by interest, so lowering interest toward 0 draws
 * the characters back to their normal layout.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;

public class TextBarabara : MonoBehaviour
{
    [SerializeField] private CanvasScaler canvas;
    private Vector2 resol;

    private DOTweenTMPAnimator tmproAnimator;
    private TextMeshProUGUI tmpro;
    private List<Vector2> list = new List<Vector2>();

    [Range(0f, 1f)]
    public float interest = 1f;

    // Start is called before the first frame update
    void Start()
    {
        resol = canvas.referenceResolution;
        tmpro = GetComponent<TextMeshProUGUI>();
        tmpro.text = "";
        tmproAnimator = new DOTweenTMPAnimator(tmpro);
        list.Clear();
        for (int i = 0; i < tmproAnimator.textInfo.characterCount; ++i)
        {
            // x is drawn between minus and plus half the reference width, and y between minus the
            // full reference height and 0. For 1920×1080 that is x in [-960, 960] and y in [-1080,
            // 0].
            var val = new Vector2(Random.Range(-1f * resol.x / 2f, resol.x / 2f), Random.Range(-1f * resol.y / 1f, 0));
            list.Add(val);
            tmproAnimator.SetCharOffset(i, val);
            tmproAnimator.DOShakeCharRotation(i, 1f, new Vector3(0, 0, 100), 10, 90, true).SetLoops(-1);
        }
    }

    public async UniTask Restart()
    {
        tmpro.DOKill();
        tmproAnimator.Reset();
        tmpro.text = AC.GlobalVariables.GetStringValue(8, true, 0);
        // The frame waits let the new text be laid out before characterCount is read for the
        // offset loop.
        await UniTask.DelayFrame(1);
        Debug.Log(tmpro.text);
        interest = 1f;
        tmproAnimator.Reset();
        await UniTask.DelayFrame(1);
        list.Clear();
        Debug.Log(tmproAnimator.textInfo.characterCount);
        for (int i = 0; i < tmproAnimator.textInfo.characterCount; ++i)
        {
            var val = new Vector2(Random.Range(-1f * resol.x / 2f, resol.x / 2f), Random.Range(-1f * resol.y / 1f, 0));
            list.Add(val);
            tmproAnimator.SetCharOffset(i, val);
            tmproAnimator.DOShakeCharRotation(i, 1f, new Vector3(0, 0, 100), 10, 90, true).SetLoops(-1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Bounded by both counts because the text changes before Restart has rebuilt the list, and
        // Update keeps running during its frame waits.
        for (int i = 0; i < tmproAnimator.textInfo.characterCount && i < list.Count; ++i)
        {
            var offset = list[i];
            // With interest 0.5, a stored offset of (500, -300) becomes (250, -150).
            tmproAnimator.SetCharOffset(i, new Vector2(offset.x * interest, offset.y * interest));
        }
    }
}
