/*
 * Shows the sprite of a small picture button enlarged over a background panel, then shrinks it
 * away again. Clicks on the picture and close buttons are throttled. Closing also runs when the
 * component is disabled, so the enlarged view is torn down when its scene changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UniRx;

public class DocSelrotecViewLagerPicture : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Button _pictButton = default;
    [SerializeField] private UnityEngine.UI.Image _pictImage = default;
    [SerializeField] private UnityEngine.UI.Image _lagerImage = default;
    [SerializeField] private GameObject _lagerBg = default;
    [SerializeField] private RectTransform _imageTransform = default;
    [SerializeField] private Button _closeButton = default;


    private void Start()
    {
        // ThrottleFirst passes the first click and drops any further clicks for 2000 ms, so
        // repeated taps cannot restart the 0.3 s tween. AddTo disposes the subscription along with
        // the button.
        _pictButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromMilliseconds(2000))
            .Subscribe(_ =>
            {
                ViewLagerPicture();
            })
            .AddTo(_pictButton);

        _closeButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromMilliseconds(2000))
            .Subscribe(_ =>
            {
                PictureClose();
            })
            .AddTo(_closeButton);

    }

    //拡大中にシーンが切り替わったら強制終了する
    //毎回終了処理やらないとシーンの切り替わりをしっかり捕らえられずに拡大画面が表示され続ける
    private void OnDisable()
    {
        PictureClose();
    }

    private void ViewLagerPicture()
    {
        var sprite = _pictImage.sprite;
        _lagerImage.sprite = sprite;
        _lagerBg.gameObject.SetActive(true);

        // Tweens to 970x540 over 0.3 s, and OutBack overshoots slightly before settling.
        _imageTransform.DOSizeDelta(new Vector2(970, 540), 0.3f).SetEase(Ease.OutBack);
    }

    private void PictureClose()
    {
        _imageTransform.DOSizeDelta(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                // The background is hidden only after the shrink tween finishes, so the shrink
                // stays visible.
                _lagerBg.gameObject.SetActive(false); ;
            });
    }
}
