/*
 * Shows an item-acquisition popup in one of three layouts. SetCanvas fades the matching canvas in
 * and fills its text, then after a real-time delay sets isShown and emits OnShow. The close button
 * turns the "ItemGet" menu off only after that point. Each time the object is enabled, OnEnable
 * hides all three canvases, clears their text and subscribes the button again. OnDisable asks an
 * SNSCountUpManager in the scene, if one exists, to run its update.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RTLTMPro;
using UniRx;
using AC;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using SRF;
using System.Threading;

public class ItemGetUIManage : MonoBehaviour
{
    public enum UIType{Info, Easy, Siryo};
    /// <summary>
    /// Milliseconds to wait after a fade ends before the popup counts as shown. UniTask.Delay is
    /// called with ignoreTimeScale true, so 500 means half a real second even while the game is
    /// paused.
    /// </summary>
    [SerializeField] private int delay = 500;
    public TextMeshProUGUI txtInfo, txtInfoUI, txtEasy, txtSiryo, txtInfoCopy;
    public RTLTextMeshPro txtInfoAR, txtEasyAR;
    public AC.Sound _soundInfo, _soundEasy;
    public CanvasGroup canvasInfo, canvasEasy, canvasSiryo;
    public Button button;
    /// <summary>
    /// Fires once per SetCanvas call, after the fade and the delay, to tell subscribers the popup
    /// can now be closed.
    /// </summary>
    private Subject<Unit> _onShowSubject = new Subject<Unit>();
    public System.IObservable<Unit> OnShow { get { return _onShowSubject; } }
    /// <summary>
    /// Stays false from OnEnable until the post-fade delay ends, so clicks made during the fade-in
    /// are ignored.
    /// </summary>
    private bool isShown = false;

    /// <summary>
    /// Translates the item's "details" text by its line ID into the current language and expands
    /// its tokens. The Info layout ignores this text and copies txtInfoUI's current text instead.
    /// </summary>
    public void SetCanvas(InvItem item, UIType type){
        InvVar sentenceItems = item.GetProperty("details");
        string showText = KickStarter.runtimeLanguages.GetTranslation(sentenceItems.TextValue, sentenceItems.textValLineID, Options.GetLanguage());
        showText = AdvGame.ConvertTokens(showText);
        switch(type){
            case UIType.Info:
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("EvidenceGetInfo");
                canvasInfo.GetComponent<EvidenceGetUIManager>().AnimeStart();
                // SetUpdate(true) runs the 0.5 s fade on unscaled time. DOFade starts from the
                // current alpha, which OnEnable sets to 0.
                canvasInfo.DOFade(1,0.5f).SetUpdate(true).OnComplete(async() => {
                // Arabic goes to the right-to-left text. For other languages txtInfo must really
                // be a RubyTextMeshProUGUI, because the explicit cast throws for any other type.
                if(Options.GetLanguage() == (int)LocalizeLanguage.Arabic){
                	    txtInfo.gameObject.SetActive(false);
                        txtInfoAR.gameObject.SetActive(true);
                        txtInfoAR.text = txtInfoUI.text;
                    }else{
                        txtInfo.gameObject.SetActive(true);
                        txtInfoAR.gameObject.SetActive(false);
                        ((RubyTextMeshProUGUI)txtInfo).UnditedText = txtInfoUI.text;
                    }
                    await UniTask.Delay(delay, true, PlayerLoopTiming.Update, default(CancellationToken));
                    isShown = true;
                    _onShowSubject.OnNext(Unit.Default);
                });
                break;
            case UIType.Easy:
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("EvidenceGetEasy");
                // Both Easy texts are emptied before the fade so the previous item's text is not
                // seen while the canvas fades in.
                txtEasy.text = "";
                txtEasyAR.text = "";
                canvasEasy.DOFade(1,0.5f).SetUpdate(true).OnComplete(async() => {
                    if(Options.GetLanguage() == (int)LocalizeLanguage.Arabic){
                    txtEasy.gameObject.SetActive(false);
                    txtEasyAR.gameObject.SetActive(true);
                    txtEasyAR.text = showText;
                    }else{
                        txtEasy.gameObject.SetActive(true);
                        txtEasyAR.gameObject.SetActive(false);
                        ((RubyTextMeshProUGUI)txtEasy).UnditedText = showText;
                    }
                    await UniTask.Delay(delay, true, PlayerLoopTiming.Update, default(CancellationToken));
                    isShown = true;
                    _onShowSubject.OnNext(Unit.Default);
                });
                break;
            case UIType.Siryo:
                canvasSiryo.DOFade(1,0.5f).SetUpdate(true).OnComplete(async() => {
                    txtSiryo.gameObject.GetComponent<Febucci.UI.TextAnimatorPlayer>().ShowText(showText);
                    await UniTask.Delay(delay, true, PlayerLoopTiming.Update, default(CancellationToken));
                    isShown = true;
                    _onShowSubject.OnNext(Unit.Default);
                });
                break;
        }
    }
    void OnEnable(){
        Debug.Log("OnEnable ItemGetUIManage");
        canvasInfo.alpha = 0;
        canvasEasy.alpha = 0;
        canvasSiryo.alpha = 0;
        ((RubyTextMeshProUGUI)txtEasy).UnditedText = "";
        txtInfo.text = "";
        txtSiryo.text = "";
        isShown = false;

        // TakeUntilDisable ends this subscription when the object is disabled, so repeated enables
        // keep one click handler instead of stacking them.
        button.OnClickAsObservable().TakeUntilDisable(this).Subscribe(_=> {
            OnCloseButtonClick();
        });
    }
    void OnDisable(){
        SNSCountUpManager countUpManager = FindObjectOfType<SNSCountUpManager>();
        if(countUpManager != null){
            countUpManager.AfterUpdate().Forget();
        }
    }

    public void OnCloseButtonClick(){
        if(isShown == true){
            PlayerMenus.GetMenuWithName("ItemGet").TurnOff();
        }
    }
}
