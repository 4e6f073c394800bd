/*
 * Shows one picture document row: it sets the body text, starts an asynchronous image load by key,
 * and resizes the row to hold image plus text. The picture stays transparent until its load
 * finishes, and loadingKey makes a recycled cell ignore loads that finish after it was given a new
 * key. The height set here is what DocPictureScroller records in its measuring pass.
 */
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocPictureCellView : EnhancedScrollerCellView
{
    [SerializeField]
    Image pictureImage;

    [SerializeField]
    RubyTextMeshProUGUI bodyText;

    string loadingKey;

    /// <summary>
    /// セルの内容を登録する.
    /// </summary>
    /// <param name="pictureKey">改ページしながらめくる画像.</param>
    /// <param name="body">本文.</param>
    public void SetView(string pictureKey, string body)
    {
        // Text is set before SetLayout because the layout reads the text's preferred height.
        bodyText.UnditedText = body;
        
        // Not awaited; the token is tied to this GameObject's destruction so a load finishing
        // afterwards changes nothing.
        LoadPicture(pictureKey, this.GetCancellationTokenOnDestroy()).Forget();
        
        SetLayout();
    }

    public async UniTask LoadPicture(string key, CancellationToken token)
    {
        // Made transparent at once so a recycled cell does not show its previous sprite while
        // loading.
        pictureImage.color = new Color(1f, 1f, 1f, 0);
        // Remembers the latest requested key, checked again after the await.
        loadingKey = key;
        var image = await Singleton<AddressableImageManager>.s_Instance.LoadImage(key);
        // If a cell asks for key A, then B, and A finishes last, loadingKey is B, so A's sprite is
        // dropped.
        if (token.IsCancellationRequested || loadingKey != key)
        {
            return;
        }
        pictureImage.sprite = image;
        pictureImage.color = new Color(1f, 1f, 1f, 1);
    }

    private void SetLayout()
    {
        var rectTransform = GetComponent<RectTransform>();
        var imageTr = pictureImage.GetComponent<RectTransform>();
        var bodyTr = bodyText.GetComponent<RectTransform>();

        // The text rect's height is set to the text's preferred height.
        var textSize = bodyText.preferredHeight;
        bodyTr.sizeDelta = new Vector2(bodyTr.sizeDelta.x, textSize);

        textSize = bodyText.preferredHeight;
        bodyTr.sizeDelta = new Vector2(bodyTr.sizeDelta.x, textSize);

        // Row height is image height plus text height plus 54; for an image of 400 and text of 120
        // the row becomes 574.
        var cellSizeY = imageTr.sizeDelta.y + bodyTr.sizeDelta.y + 54;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, cellSizeY);
    }
}
