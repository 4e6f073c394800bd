/*
 * Drives one row of an options menu; elementType decides whether that row is a slider, a toggle
 * group, a prev/next cycle or an exit button. Owners call the matching Initialize method with the
 * current value and subscribe to the events. User input then flows out through OnChangeToggle,
 * OnFloatValueChange, OnChangePrevNext or the exit selection events. Text returned by
 * OnChangePrevNext is pushed into the menu's cycle element and the visible body text. ParentMenu
 * must be set first, since clicks and turn-off events are matched against it and the cycle element
 * is looked up in it.
 */
using Rewired;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class OptionsElement : MonoBehaviour
{
    #region　アクションの拡張

    /// <summary>
    /// Picks which content fields are used. Several methods return early when called for a row of a
    /// different type.
    /// </summary>
    public enum ElementType
    {
        Slider,
        Toggles,
        PrevNext,
        ExitButton,
    }
    public ElementType elementType;


    //OnSubmitさせたときのヘッダーボタンの大きさ
    public float headerButtonScaleOnSubmit = 1.1f;

    //グレーアウトさせる対象のUI（ボタンの文字や背景、値の表示テキストなど）
    public List<Image> grayOutCovers;
    public List<TMP_Text> grayOutTexts;
    /// <summary>
    /// OnDisable resets this button's scale to one without a null check, so it must be assigned on
    /// every row.
    /// </summary>
    public Button grayOutScaleDownButton;

    //文字の色
    public Color normalTextColor;
    public Color grayOutTextColor;

    //以下ヘッダーボタンスケールに使用した名前
    [Header("Header Button")]
    public string headerButtonElementName;

    //オプション要素が選ばれた時にサイズを大きくするヘッダーボタン
    public Button elementHeaderButton;

    //型ごとの要素が収められているメンバ
    [Header("Slider Contents")]
    public Slider slider;


    [Header("On Off Contents")]
    public List<Toggle> toggles;


    [Header("Prev Next Contents")]
    public TMP_Text bodyText;
    [Header("Prev Next Contents")]
    public TMP_Text bodyTextAR;
    //ポインターを合わせる時には使う
    public Button bodyButton;
    /// <summary>
    /// Compared exactly against menu element titles in OnMenuElementClick_PrevNext.
    /// </summary>
    public string prevButtonElementName;    //書かれている名前とUnityで作られた名前が等しくなくなったため。直打ちで対策させる。
    public string nextButtonElementName;    //書かれている名前とUnityで作られた名前が等しくなくなったため。直打ちで対策させる。
    public string cycleButtonElementName;    //書かれている名前とUnityで作られた名前が等しくなくなったため。直打ちで対策させる。

    /// <summary>
    /// OnMenuTurnOff and click handling compare against this by reference, and ChangePrevNext and
    /// ChangeText look up the cycle element in it.
    /// </summary>
    public AC.Menu ParentMenu { get; set; }

    /// <summary>
    /// Kept so the running scale tween can be killed before a new one starts.
    /// </summary>
    private Tween headerButtonScaleTween;

    //外部から切り替え処理を通知するイベント群
    public event Delegate_Toggle OnChangeToggle;
    public delegate void Delegate_Toggle(int currentIndex);

    public event Delegate_PrevNext OnChangePrevNext;
    /// <summary>
    /// Handlers return the text to display; with several subscribers, only the last one's return
    /// value is used.
    /// </summary>
    public delegate string Delegate_PrevNext(bool goNext);

    public event Delegate_OnExitButtonSelected OnExitButtonSelected;
    public delegate void Delegate_OnExitButtonSelected();

    public event Delegate_OnExitButtonDeselected OnExitButtonDeselected;
    public delegate void Delegate_OnExitButtonDeselected();

    public event Delegate_OnFloatValueChange OnFloatValueChange;
    //スライダーでは値が浮動小数点で渡されるので、その値をセットってイベントを作る
    public delegate void Delegate_OnFloatValueChange(float value);

    /// <summary>
    /// Set when the parent menu turns off and cleared in OnDisable; while it is set, ToggleGrayOut
    /// does nothing.
    /// </summary>
    private bool grayOutToggleLock;
    #endregion

    #region 初期化系メソッド

    void OnEnable()
    {
        AC.EventManager.OnMenuTurnOff += OnMenuTurnOff;
        // Only prev/next rows listen for element clicks and language changes, since only they have
        // body texts to swap.
        if (elementType == ElementType.PrevNext)
        {
            //ボタンのクリックとCyclebuttonのクリックで同じコールバックを送ってほしい気持ち
            AC.EventManager.OnMenuElementClick += OnMenuElementClick_PrevNext;
            AC.EventManager.OnChangeLanguage += ChangeFont;
        }
        // The language row also swaps its text component now, so it matches the current language
        // as soon as it appears.
        if (headerButtonElementName == "LanguageHeaderButton")
            this.ChangeFont(AC.Options.GetLanguage());
    }

    void OnDisable()
    {
        //路線ID:6861枚目のスライドの12行目、グレーアウトされてない状態でオフってたら戻す
        this.grayOutScaleDownButton.transform.localScale = Vector3.one;
        AC.EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        this.grayOutToggleLock = false;
        // This condition must match the one in OnEnable so that every handler added there is
        // removed.
        if (elementType == ElementType.PrevNext)
        {
            AC.EventManager.OnMenuElementClick -= OnMenuElementClick_PrevNext;
            AC.EventManager.OnChangeLanguage -= ChangeFont;
        }
    }

    /// <summary>
    /// currentIndex must be a valid index into toggles, or the first assignment throws.
    /// </summary>
    public void InitializeToggle(int currentIndex)
    {
        if (elementType != ElementType.Toggles)
            return;

        //最初はオンにするやつ
        toggles[currentIndex].isOn = true;

        foreach (Toggle t in toggles)
        {
            int index = toggles.IndexOf(t);
            // For example, with three toggles and currentIndex 1, they end up off, on, off.
            t.isOn = index == currentIndex;

            //フォーカスして押したタイミング（決定キーやマウスクリック）で呼ばれる
            t.OnSelectAsObservable().Subscribe(x =>
           {
               t.isOn = true; 
               // Selection by focus as well as by click turns the toggle on and reports its index.
               // A handler must be attached before then, since the event is invoked directly.
               OnChangeToggle.Invoke(toggles.IndexOf(t));
           });
        }
    }

    public void InitializeSliderFloatValue(float currentValue)
    {
        if (elementType != ElementType.Slider)
            return;
        slider.value = currentValue;

        // UniRx's OnValueChangedAsObservable also emits the current value on subscribe, so an
        // attached handler receives currentValue once. AddTo ends the subscription with this
        // object.
        slider.OnValueChangedAsObservable().Subscribe((float value) =>
        {
            if (OnFloatValueChange != null)
                OnFloatValueChange.Invoke(value);
        }).AddTo(this);
    }

    public void InitializePrevNext(string _bodyText,bool isTextChange = false)
    {
        // Without a ParentMenu nothing happens. With one, the cycle label is always set, while the
        // visible body texts change only when isTextChange is true.
        if (ParentMenu != null)
        {
            ((ParentMenu.GetElementWithName(this.cycleButtonElementName)) as AC.MenuCycle).label = _bodyText;

            if(isTextChange)
            {
                if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
                {
                    bodyTextAR.gameObject.SetActive(true);
                    bodyText.gameObject.SetActive(false);
                    bodyTextAR.text = _bodyText;
                }
                else
                {
                    bodyTextAR.gameObject.SetActive(false);
                    bodyText.gameObject.SetActive(true);
                    bodyText.text = _bodyText;
                }
            }
        }
    }

    /// <summary>
    /// elementType is not checked here, and both events are invoked directly, so each needs a
    /// handler before the button is first selected or deselected.
    /// </summary>
    public void InitializeExitButton()
    {
        //Exitボタンの場合はこの方法しかない
        elementHeaderButton.OnSelectAsObservable().Subscribe(x =>
        {
            OnExitButtonSelected.Invoke();
        }).AddTo(this);

        elementHeaderButton.OnDeselectAsObservable().Subscribe(x =>
        {
            OnExitButtonDeselected.Invoke();
        }).AddTo(this);
    }
    #endregion

    #region　アニメーション系

    public UnityEngine.UI.Selectable GetElementContentSelectable()
    {
        switch (this.elementType)
        {
            case ElementType.Slider:
                return this.slider;

            case ElementType.Toggles:
                foreach (Toggle t in this.toggles)
                {
                    if (t.isOn)
                    {
                        return t;
                    }
                }
                // If no toggle is on, the first one gets focus; an empty list throws here.
                return this.toggles[0];

            case ElementType.PrevNext:
                return this.bodyButton;

            case ElementType.ExitButton:
                return this.elementHeaderButton;
        }
        return this.elementHeaderButton;
    }

    public void ToggleHeaderButtonScale(bool scaleUp)
    {
        // Killing the previous tween first stops a quick select and deselect from leaving two
        // tweens driving the same scale.
        if (headerButtonScaleTween != null)
            headerButtonScaleTween.Kill();

        // SetUpdate(true) runs the 0.1-second tween on unscaled time, so it still plays while
        // timeScale is 0.
        if (scaleUp)
            headerButtonScaleTween = elementHeaderButton.transform.DOScale(headerButtonScaleOnSubmit, 0.1f).SetUpdate(true);
        else
            headerButtonScaleTween = elementHeaderButton.transform.DOScale(1f, 0.1f).SetUpdate(true);
    }

    public void ToggleGrayOut(bool grayOut)
    {
        if (grayOutToggleLock)
            return;

        foreach (Image i in grayOutCovers)
        {
            i.gameObject.SetActive(grayOut);
        }

        foreach (TMP_Text t in grayOutTexts)
        {
            // For example, true activates every cover image and sets every listed text to
            // grayOutTextColor; false hides the covers and restores normalTextColor.
            t.color = grayOut ? grayOutTextColor : normalTextColor;
        }
    }
    #endregion

    #region　テキスト変更系

    public void ChangePrevNext(bool goNext)
    {
        if (this.elementType != ElementType.PrevNext)
            return;

        // With no subscriber nothing changes. Otherwise the returned text becomes the cycle label,
        // refreshed for the current language, and is shown in the body text for that language.
        if (OnChangePrevNext != null)
        {
            //テキストを取得して
            string text = OnChangePrevNext.Invoke(goNext);

            //AdventureCreator側を変更し
            AC.MenuCycle AC_PrevNext = ((ParentMenu.GetElementWithName(this.cycleButtonElementName)) as AC.MenuCycle);
            AC_PrevNext.label = text;
            AC_PrevNext.UpdateLabel(AC.Options.GetLanguage());

            // The null checks let a row with only one body text assigned still update.
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                if (bodyTextAR != null)
                    bodyTextAR.gameObject.SetActive(true);
                if (bodyText != null)
                    bodyText.gameObject.SetActive(false);

                //TMPを変更して
                if (bodyTextAR != null)
                    bodyTextAR.text = text;
            }
            else
            {
                if (bodyTextAR != null)
                    bodyTextAR.gameObject.SetActive(false);
                if (bodyText != null)
                    bodyText.gameObject.SetActive(true);
                //TMPを変更して
                if (bodyText != null)
                    bodyText.text = text;
            }
        }
    }

    /// <summary>
    /// Updates only the menu's cycle label, not the body texts; ParentMenu and a cycle element
    /// named cycleButtonElementName must exist.
    /// </summary>
    public void ChangeText(string text)
    {
        AC.MenuCycle AC_PrevNext = ((ParentMenu.GetElementWithName(this.cycleButtonElementName)) as AC.MenuCycle);
        AC_PrevNext.label = text;
        AC_PrevNext.UpdateLabel(AC.Options.GetLanguage());
    }
    #endregion

    #region 　フォント切り替え

    /// <summary>
    /// Shows the Arabic or the normal body text for langID. On the resolution row it first copies
    /// the current text into the component being shown, so the value stays the same across the
    /// switch.
    /// </summary>
    public void ChangeFont(int langID)
    {
        try
        {
            if (langID == (int)LocalizeLanguage.Arabic)
            {
                //解像度だけ引数が特殊
                if (this.headerButtonElementName == "ResolutionHeaderButton")
                {
                    bodyTextAR.text = bodyText.text;
                }

                bodyTextAR.gameObject.SetActive(true);
                bodyText.gameObject.SetActive(false);
            }
            else
            {
                //解像度だけ引数が特殊
                if (this.headerButtonElementName == "ResolutionHeaderButton")
                {
                    bodyText.text = bodyTextAR.text;
                }

                bodyTextAR.gameObject.SetActive(false);
                bodyText.gameObject.SetActive(true);
            }
        }
        catch (System.Exception e)
        {
            //TMPのvertexの値が読み取れないとかいうエラーが大量に出るから、その対策
        }
    }
    #endregion

    #region 登録系イベント
    public void OnMenuTurnOff(AC.Menu _menu, bool isInstant)
    {
        // Once locked, the gray-out look stays frozen until OnDisable clears the lock.
        if (_menu == this.ParentMenu)
        {
            this.grayOutToggleLock = true;
        }
    }

    public void OnMenuElementClick_PrevNext(AC.Menu _menu, AC.MenuElement _element, int _slot, int buttonPressed)
    {
        if (_menu != ParentMenu)
            return;

        //prevはそのまま
        if (_element.title == this.prevButtonElementName)
        {
            this.ChangePrevNext(false);
            return;
        }

        //nextはそのままと、CycleButtonになったときに呼ばれるやつ
        if (_element.title == this.nextButtonElementName ||
            _element.title == this.cycleButtonElementName)
        {
            //MenuCycleは動的にテキストが書き変わるので、nextにすればどっち呼んでもいい
            this.ChangePrevNext(true);
            return;
        }
    }
    #endregion

}
