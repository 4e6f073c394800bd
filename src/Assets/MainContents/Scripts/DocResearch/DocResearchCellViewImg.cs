/*
 * Displays a research entry that pairs a picture with text. The body string holds a position, an
 * image key and the text, separated by colons. The text goes into the RTL label when the language
 * option is Arabic and into the ruby label otherwise. The cell and text areas are then sized from
 * the rendered line count, and the picture loads asynchronously. The text must be assigned before
 * sizing, because both size tables read the label's textInfo.lineCount. LoadPicture compares its
 * key with _info._pictureName, so a recycled cell that has moved on to another image ignores the
 * late result.
 */
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using RTLTMPro;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchCellViewImg : EnhancedScrollerCellView, ResearchCellView
{
    [SerializeField] private RubyTextMeshProUGUI _textMeshPro;
    [SerializeField] private RTLTextMeshPro _textAR;
    [SerializeField] private RectTransform _cellRectTransform;
    [SerializeField] private RectTransform _textRectTransform;
    [SerializeField] private DocResearchSendPictureInfo _info;
    [SerializeField] private DocResearchFocus _docResearchFocus;

    public DocResearchSendPictureInfo _Info => _info;
    [SerializeField] private Image pictureImage;

    [SerializeField] private Image newIcon;
    public void SetView(DocResearchModel model, bool calcurateSize)
    {
        // Index 0 is the position and index 1 is the image key. The remaining pieces are rejoined
        // with ':' so colons inside the text survive. For example, "L:pic:a:b" gives the image key
        // "pic" and the text "a:b".
        string[] lines = model.body.Split(':');
        string position = lines[0];
        string imageName = lines[1];
        var text = SelrotecCommonFunc.CustomTagReplace(string.Join(":", lines.Skip(2)));

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _textMeshPro.gameObject.SetActive(false);
            _textAR.gameObject.SetActive(true);
            _textAR.text = text;
            // Regenerates the mesh now so textInfo.lineCount is current when the size methods read
            // it.
            _textAR.ForceMeshUpdate();
        }
        else
        {
            _textMeshPro.gameObject.SetActive(true);
            _textAR.gameObject.SetActive(false);
            // The localized font and font size are applied before the text is assigned, so the
            // line count reflects the final font.
            _textMeshPro.GetComponent<LocalizeFontChanger>().StartProc();
            _textMeshPro.GetComponent<LocalizeFontSizeChanger>().StartProc();
            _textMeshPro.UnditedText = text;
        }

        // Widths are fixed and only heights follow the line count. The text column is 410 wide,
        // narrower than the 730 used by the text-only cells.
        _cellRectTransform.sizeDelta = new Vector2(780, TextLineBodySize());
        _textRectTransform.sizeDelta = new Vector2(410, TextLineCellSize());
        // Keeps the layout system from shrinking the cell below the height chosen from the line
        // count.
        this.GetComponent<LayoutElement>().minHeight = TextLineBodySize();
        // Records the requested key before the load starts, so LoadPicture can tell whether its
        // result is still wanted when it finishes.
        _info._pictureName = imageName;
        LoadPicture(imageName, this.GetCancellationTokenOnDestroy()).Forget();

        if (calcurateSize)
        {
            // Only written when the caller asks, so the scroller's stored size is refreshed on
            // request rather than on every bind.
            model.cellSize = TextLineBodySize();
        }
    }

    public void SetNewIconVisible(bool visible)
    {
        newIcon.gameObject.SetActive(visible);
    }

    public async UniTask LoadPicture(string key,CancellationToken token)
    {
        var loadingKey = key;
        // Makes the image fully transparent while loading, so the previous sprite of a recycled
        // cell is not visible meanwhile.
        pictureImage.color = new Color(1, 1, 1, 0);
        var picture = await AddressableImageManager.s_Instance.LoadImage(key);
        // Drops the result if the cell was destroyed or rebound. If a load for "A" is still
        // running when the cell is set to "B", _pictureName is "B" and the "A" sprite is
        // discarded.
        if (token.IsCancellationRequested || loadingKey != _info._pictureName)
        {
            return;
        }
        pictureImage.sprite = picture;
        pictureImage.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// 本文の最大行数から、セルの大きさを決定する
    /// </summary>
    private int TextLineBodySize()
    {
        // Tiers: 3 or fewer lines give 240, 4 gives 260, 5 gives 305, 6 gives 350, 7 gives 395,
        // and 8 or more give 440. From 4 lines up, each line adds 45. At most one branch matches,
        // so their order does not matter.
        int bodySize = 240;
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if(line >= 8)
        {
            bodySize = 440;
        }
        if (line == 7)
        {
            bodySize = 395;
        }
        if (line == 6)
        {
            bodySize = 350;
        }
        if(line == 5)
        {
            bodySize = 305;
        }
        if(line == 4)
        {
            bodySize = 260;
        }
        return bodySize;
    }

    /// <summary>
    /// セル内に表示するメモ文字の行数から、セルのマージンを調整する
    /// </summary>
    private int TextLineCellSize()
    {
        // Tiers: 3 or fewer lines give 188, 4 gives 210, 5 gives 265, 6 gives 320, 7 gives 375,
        // and 8 or more give 420. For example, a 6-line text gives a 350 cell with a 320 text
        // area.
        int cellMergin = 188;
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if (line >= 8)
        {
            cellMergin = 420;
        }
        if (line == 7)
        {
            cellMergin = 375;
        }
        if (line == 6)
        {
            cellMergin = 320;
        }
        if (line == 5)
        {
            cellMergin = 265;
        }
        if (line == 4)
        {
            cellMergin = 210;
        }
        return cellMergin;
    }

    public void ViewSelected()
    {
        // Hands keyboard or controller selection to this cell's focus target, which then shows its
        // markers.
        _docResearchFocus.Selectable.Select();
    }
}
