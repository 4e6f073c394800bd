/*
 * Shows controller-specific button guide images in the footer band. The band is hidden when mouse
 * or touch input is active, or while a gameplay-pausing action list runs. Start chooses the Arabic
 * or the standard band and image set, subscribes to AC events and the input-source seeker, then
 * applies the current input source. Language changes swap the band and image set again, and action
 * lists starting or ending flip _actionState. Turning on the menu named by _menuName forces the
 * end state and re-applies the images. Every display path ends in ChangeImage, which copies
 * sprites by position onto the images of the active group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AC;
using Rewired;

/// <summary>
/// 画面下部にあるゲーム操作のアイコンにおいて
/// 今使用している入力環境と合わせます
/// </summary>
public class FooterIndicate : MonoBehaviour
{

    /// <summary>
    /// Action(部屋遷移)が読み込まれたとき、読み込み終わったときのフラグ
    /// </summary>
    private enum ActionState
    {
        /// <summary>
        /// In every refresh path, BeginAction keeps the band hidden. OnMenuTurnOn is the exception,
        /// because it resets the state to EndAction first.
        /// </summary>
        BeginAction = 0,
        EndAction = 1,
    }
    /// <summary>
    /// gameObject.Find2が遅くてフリーズするので対策
    /// </summary>
    [SerializeField]
    private string _menuName = "";

    /// <summary>
    /// Guide images on the standard band. Each sprite array below is applied to these by index.
    /// </summary>
    [SerializeField]
    private Image[]　_images;
    [SerializeField]
    private Image[] _imagesAR;      // DeathMenuで使用しているフォントをアラビアで出すために使用しているフォントを使用したガイド画像
    
    /// <summary>
    /// Every sprite array must be ordered like the image arrays, because element i is assigned to
    /// image i.
    /// </summary>
    [SerializeField]
    private Sprite[] _keyboardImages;

    [SerializeField]
    private Sprite[] _switchImages;

    [SerializeField]
    private Sprite[] _XInputImages;

    [SerializeField]
    private Sprite[] _PSImages;
    
    [SerializeField]
    [Tooltip("必要に応じてPS4専用のガイドを追加してください。1つも設定されていない場合はPSImagesが流用されます")]
    private Sprite[] _PS4ImagesAsNeeded;

    [SerializeField]
    private GameObject _footerBand; // 一時的に非表示にしたいが下書きが使えなくなるのでRectTransformだけもらいたかったため、手動で操作します
    
    [SerializeField]
    private GameObject _footerBandAR;   // アラビア語活性時

    /// <summary>
    /// Holds BeginAction, the enum's zero value, until Start sets EndAction.
    /// </summary>
    private ActionState _actionState;
    /// <summary>
    /// This field and _imagesGroup point at the band and the images for the current language. All
    /// showing, hiding and sprite swaps go through them.
    /// </summary>
    private GameObject _footerBandGroup;
    private Image[] _imagesGroup;
    
    private void Start()
    {
        // アラビア語なら流用出来ないガイド画像を活性化する。
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            // Both bands are toggled so that only one of them is active.
            _footerBand.SetActive(false);
            _footerBandAR.SetActive(true);
            _footerBandGroup = _footerBandAR;
            _imagesGroup = _imagesAR;
        }
        else
        {
            _footerBand.SetActive(true);
            _footerBandAR.SetActive(false);
            _footerBandGroup = _footerBand;
            _imagesGroup = _images; 
        }
        
        
        // Subscriptions are made in Start and removed in OnDestroy, so they stay in place while
        // the object is merely disabled.
        EventManager.OnBeginActionList += OnBeginActionList;
        EventManager.OnEndActionList += OnEndActionList;
        EventManager.OnChangeLanguage += ChangeFont;
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
        // Set before the first refresh so that the band reflects the current input instead of
        // staying hidden.
        _actionState = ActionState.EndAction;
        CurrentInputSourceChanged();
    }

    protected void OnDestroy()
    {
        EventManager.OnBeginActionList -= OnBeginActionList;
        EventManager.OnEndActionList -= OnEndActionList;
        EventManager.OnChangeLanguage -= ChangeFont;
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

    /// <summary>
    /// 言語の切り替えに合わせて使用するフォントを変更する
    /// </summary>
    /// <param name="langID"></param>
    public void ChangeFont(int langID)
    {
        // アラビア語時 
        if (langID == (int)LocalizeLanguage.Arabic)
        {
            _footerBandAR.SetActive(true);
            _footerBand.SetActive(false);
            _footerBandGroup = _footerBandAR;
            _imagesGroup = _imagesAR;
        }
        else
        {
            _footerBandAR.SetActive(false);
            _footerBand.SetActive(true);
            _footerBandGroup = _footerBand;
            _imagesGroup = _images;
        }
        // The band that was just activated is forced visible and may hold old sprites. Re-applying
        // the input source hides it again for mouse input or during a pausing action list, and
        // otherwise sets the right sprites.
        CurrentInputSourceChanged();
      
    }
    
    
    // 部屋遷移中は非表示、また切り替え
    private void OnBeginActionList(ActionList actionList, ActionListAsset actionListAsset, int startingIndex, bool isSkipping)
    {
        // Only PauseGameplay action lists affect the footer. Other action list types leave it
        // unchanged.
        if (actionList.actionListType == ActionListType.PauseGameplay)
        {
            _actionState = ActionState.BeginAction;
            CurrentInputSourceChanged();
        }
    }

    // 部屋遷移終了時も操作
    private void OnEndActionList(ActionList actionList, ActionListAsset actionListAsset, bool isSkipping)
    {
        if (actionList.actionListType == ActionListType.PauseGameplay)
        {
            _actionState = ActionState.EndAction;
            CurrentInputSourceChanged();
        }
    }

    private void CurrentInputSourceChanged()
    {
        // MouseOrTap hides the band. Unknown controllers use the XInput sprites, and PS4 uses its
        // own set only when that set is non-empty. Any input type not listed leaves the band as it
        // is.
        var inputType = InputSourceSeeker.instance.CurrentInputSource;
        
        if (_actionState == ActionState.BeginAction)
        {
            // While a pausing action list runs, the band stays hidden whatever the input type.
            _footerBandGroup.SetActive(false);
            return;
        }
        // After the early return _actionState can only be EndAction, so the second condition in
        // each branch always holds.
        if (inputType == InputSourceType.MouseOrTap && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(false);
        }
        else if (inputType == InputSourceType.XInput && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.NintndoSwitchController && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_switchImages);
        }
        else if (inputType == InputSourceType.SonyPS5Controller && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_PSImages);
        }
        else if (inputType == InputSourceType.SonyPS4Controller && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            // An empty PS4 array falls back to the shared PlayStation sprites.
            if (_PS4ImagesAsNeeded.Length != 0)
            {
                ChangeImage(_PS4ImagesAsNeeded);
            }
            else
            {
                ChangeImage(_PSImages);
            }
        }
        else if (inputType == InputSourceType.UnknownController && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            // Steamコントローラーはキーボード判定になってしまうので、他の判定がない場合は一番使用頻度が多いXInput
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.Keybord && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_keyboardImages);
        }
    }
    
    private void OnMenuTurnOn(AC.Menu _menu, bool isInstant)
    {
        // Applies the same mapping as CurrentInputSourceChanged, but clears BeginAction first.
        // Opening this menu therefore shows the band even if a pausing action list is still marked
        // as running.
        if (_menu.title == _menuName)
        {
            _actionState = ActionState.EndAction;
            var inputType = InputSourceSeeker.instance.CurrentInputSource;
            if (inputType == InputSourceType.MouseOrTap)
            {
                _footerBandGroup.SetActive(false);
            }
            else if (inputType == InputSourceType.XInput)
            {
                _footerBandGroup.SetActive(true);
                ChangeImage(_XInputImages);
            }
            else if (inputType == InputSourceType.NintndoSwitchController)
            {
                _footerBandGroup.SetActive(true);
                ChangeImage(_switchImages);
            }
            else if (inputType == InputSourceType.SonyPS5Controller)
            {
                _footerBandGroup.SetActive(true);
                ChangeImage(_PSImages);
            }
            else if (inputType == InputSourceType.SonyPS4Controller)
            {
                _footerBandGroup.SetActive(true);
                if (_PS4ImagesAsNeeded.Length != 0)
                {
                    ChangeImage(_PS4ImagesAsNeeded);
                }
                else
                {
                    ChangeImage(_PSImages);
                }
            }
            else if (inputType == InputSourceType.UnknownController)
            {
                _footerBandGroup.SetActive(true);
                // Steamコントローラーはキーボード判定になってしまうので、他の判定がない場合は一番使用頻度が多いXInput
                ChangeImage(_XInputImages);
            }
            else if (inputType == InputSourceType.Keybord)
            {
                _footerBandGroup.SetActive(true);
                ChangeImage(_keyboardImages);
            }
        }
    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        if (_actionState == ActionState.BeginAction)
        {
            _footerBandGroup.SetActive(false);
            return;
        }
        // Each branch also requires the type to differ from the previous one, so a repeated
        // notification for the same source changes nothing.
        if (inputType == InputSourceType.MouseOrTap
            && previousInputType != InputSourceType.MouseOrTap && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(false);
        }
        else if (inputType == InputSourceType.XInput
                 && previousInputType != InputSourceType.XInput && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.UnknownController
                 && previousInputType != InputSourceType.UnknownController && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            // Steamコントローラーはキーボード判定になってしまうので、他の判定がない場合は一番使用頻度が多いXInput
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.NintndoSwitchController
                 && previousInputType != InputSourceType.NintndoSwitchController && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_switchImages);
        }
        else if (inputType == InputSourceType.SonyPS5Controller
                 && previousInputType != InputSourceType.SonyPS5Controller && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_PSImages);
        }
        else if (inputType == InputSourceType.SonyPS4Controller
                 && previousInputType != InputSourceType.SonyPS4Controller && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            if (_PS4ImagesAsNeeded.Length != 0)
            {
                ChangeImage(_PS4ImagesAsNeeded);
            }
            else
            {
                ChangeImage(_PSImages);
            }
        }
        else if (inputType == InputSourceType.Keybord
                 && previousInputType != InputSourceType.Keybord && _actionState == ActionState.EndAction)
        {
            _footerBandGroup.SetActive(true);
            ChangeImage(_keyboardImages);
        }
    }

    /// <summary>
    /// Assigns sprites[i] to the i-th image of the active group, and any exception is swallowed.
    /// For example, with 4 images and 3 sprites the first three images are updated and the fourth
    /// keeps its old sprite.
    /// </summary>
    private void ChangeImage(Sprite[] sprites)
    {
        int index = 0;
        foreach (var item in _imagesGroup)  // ガイド画像の当たり判定を調整する堅牢をうまく活用するために、FooterBand直下にガイド画像を置く必要があるので配列に対して回ります
                                            //  ！！再生時間掛かるかもです！！
        {
            try
            {
                item.sprite = sprites[index];
            }
            catch(Exception)
            {
            }

            // The index advances even when an assignment failed, which keeps images and sprites
            // aligned by position.
            index++;
        }
    }

}
