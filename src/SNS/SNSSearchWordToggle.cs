/*
 * Shows one selectable search word. SetToggle binds an inventory item, writes its translated word
 * into either the Arabic or the standard label, and resets the toggle to off. ChangeIconDisplay
 * maps isOn to the on or off sprites of the icon, the button and whichever check mark matches the
 * language. The class does not listen to its own toggle, so the owner calls ChangeIconDisplay
 * after changing isOn. Start wires a highlight fade for hover and for focus.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 検索ウィンドウにおける単語のトグルボタン
/// </summary>
public class SNSSearchWordToggle : MonoBehaviour
{
    [SerializeField] private RectTransform bodyRectTr;
    [SerializeField] private Toggle bodyToggle;
    [SerializeField] private Image selectedImage;
    [SerializeField] private Image icon;
    [SerializeField] private Sprite icon_on;
    [SerializeField] private Sprite icon_off;
    [SerializeField] private Image button;
    [SerializeField] private Sprite button_on;
    [SerializeField] private Sprite button_off;
    [SerializeField] private TMPro.TMP_Text wordText;
    [SerializeField] private TMPro.TMP_Text wordTextAR;
    [SerializeField] private Image check;
    [SerializeField] private Image checkAR;
    [SerializeField] private Sprite check_on;
    [SerializeField] private Sprite check_off;

    /// <summary>
    /// Assigned only by SetToggle and null before that. The owner uses its id to match items.
    /// </summary>
    private AC.InvItem searchWordItem;

    public float CellHeight => bodyRectTr.sizeDelta.y;
    public RectTransform BodyRectTr => bodyRectTr;
    public Toggle BodyToggle => bodyToggle;
    public AC.InvItem SearchWordItem => searchWordItem;

    private void Start()
    {
        //カーソルを合わせた時、選択背景を表示する
        bodyToggle.OnPointerEnterAsObservable()
                  .Where(_ => InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
                  .Where(_ => bodyToggle.interactable)
                  .Subscribe(_ =>
                  {
                      selectedImage.DOFade(1, 0.2f);
                  })
                  .AddTo(this);
        bodyToggle.OnPointerExitAsObservable()
                  .Where(_ => InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
                  .Subscribe(_ =>
                  {
                      selectedImage.DOFade(0, 0.2f);
                  })
                  .AddTo(this);
        //特殊器入力でフォーカスがあたった時も、選択背景を表示する
        bodyToggle.OnSelectAsObservable()
                  .Subscribe(_ =>
                  {
                      selectedImage.DOFade(1, 0.2f).SetUpdate(true);
                  })
                  .AddTo(this);
        bodyToggle.OnDeselectAsObservable()
                  .Subscribe(_ =>
                  {
                      selectedImage.DOFade(0, 0.2f).SetUpdate(true);
                  })
                  .AddTo(this);
    }

    public void SetToggle(AC.InvItem searchWordItem)
    {
        this.searchWordItem = searchWordItem;
        AC.InvVar searchWordProperty = searchWordItem.GetProperty("SearchWord");
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            wordText.gameObject.SetActive(false);
            wordTextAR.gameObject.SetActive(true);
            wordTextAR.text = AC.KickStarter.runtimeLanguages.GetTranslation(
                searchWordProperty.TextValue, 
                searchWordProperty.textValLineID, 
                AC.Options.GetLanguage(), 
                AC.AC_TextType.InventoryItemProperty);
        }
        else
        {
            wordText.gameObject.SetActive(true);
            wordTextAR.gameObject.SetActive(false);
            
            wordText.text = AC.KickStarter.runtimeLanguages.GetTranslation(
                searchWordProperty.TextValue, 
                searchWordProperty.textValLineID, 
                AC.Options.GetLanguage(), 
                AC.AC_TextType.InventoryItemProperty);
        }
        // Setting isOn raises the toggle's value-changed event. ChangeIconDisplay is called
        // directly so the sprites match the off state whether or not a listener exists.
        bodyToggle.isOn = false;
        ChangeIconDisplay();
    }

    public void ChangeIconDisplay()
    {
        // Only one of check and checkAR is updated, the one paired with the label SetToggle made
        // active.
        if (bodyToggle.isOn)
        {
            icon.sprite = icon_on;
            button.sprite = button_on;
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                checkAR.sprite = check_on;
            }
            else
            {
                check.sprite = check_on;
            }
        }
        else
        {
            icon.sprite = icon_off;
            button.sprite = button_off;
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                checkAR.sprite = check_off;
            }
            else
            {
                check.sprite = check_off;
            }
        }
    }

    public void SetInteractable(bool interactable)
    {
        // Set to false by the search window during a search, which also stops the hover-enter
        // highlight.
        bodyToggle.interactable = interactable;
    }
    
    
    public void ChengeselectedImage()
    {

        // Fades the highlight in on unscaled time. It fades out again only on pointer exit or
        // deselect.
        selectedImage.DOFade(1, 0.2f).SetUpdate(true).OnComplete(() =>
            {
            });
    }
}
