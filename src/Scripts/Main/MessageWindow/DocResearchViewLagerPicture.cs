/*
 * Shows an enlarged picture popup. Init subscribes once per info object, and each key it emits
 * loads an image and grows the frame to 970 by 540. The close button, throttled to one click per 2
 * s, shrinks the frame to zero and then hides the background. Disabling does the same.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Threading;
using DG.Tweening;
using UniRx;

public class DocResearchViewLagerPicture : MonoBehaviour
{
    [SerializeField] private LoadImageDelay _loadImageDelay = default;
    [SerializeField] private GameObject _picBg = default;
    [SerializeField] private RectTransform _imageTransform = default;
    [SerializeField] private Button _closeButton = default;
    [SerializeField] private Image pictureImage = default;

    public void Init(DocResearchSendPictureInfo info)
    {
        // The flag stops Init from adding a second subscription to the same info object.
        if (info._Subscribe) {
            return;
        }

        // AddTo ties the subscription's lifetime to the info object.
        info.Observable
            .Subscribe(a =>
            {
                ViewLagerPicture(a);
            })
            .AddTo(info);
        
        info._Subscribe = true;
    }

    private void Start()
    {
        // ThrottleFirst passes the first click and ignores any further clicks within the next 2000
        // ms.
        _closeButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromMilliseconds(2000))
            .Subscribe(_ =>
            {
                PictureClose();
            })
            .AddTo(_closeButton);
    }

    //拡大中にシーンが切り替わったら強制終了する
    private void OnDisable()
    {
        PictureClose();
    }

    private void ViewLagerPicture(string info)
    {
        // The load runs without being awaited, so the frame tween starts at once; the token is
        // cancelled when this object is destroyed.
        LoadPicture(info, this.GetCancellationTokenOnDestroy()).Forget();

        _picBg.gameObject.SetActive(true);
        _imageTransform.DOSizeDelta(new Vector2(970, 540), 0.3f).SetEase(Ease.OutBack);
    }

    private async UniTask LoadPicture(string key, CancellationToken token)
    {
        // The image stays transparent until the new sprite arrives, so the previous picture is not
        // shown in the meantime.
        pictureImage.color = new Color(1, 1, 1, 0);
        var result = await Singleton<AddressableImageManager>.s_Instance.LoadImage(key);
        // After the await, the image is left untouched if the object was destroyed during the
        // load.
        if (token.IsCancellationRequested)
        {
            return;
        }
        pictureImage.sprite = result;
        pictureImage.color = new Color(1, 1, 1, 1);

    }

    private void PictureClose()
    {
        _imageTransform.DOSizeDelta(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                _picBg.gameObject.SetActive(false); ;
            });
    }
}
