/*
 * Shows a set of guide images whose sprites match the current input source, and swaps them when
 * that source changes. Start reads InputSourceSeeker's current source once and subscribes to its
 * change event, and OnDestroy unsubscribes. Both paths pick one sprite array per source type and
 * hide the images for mouse or tap. When a close canvas group is assigned, both paths make it
 * visible only for mouse or tap. ChangeImage copies sprites onto _images by position, and
 * ImageActive toggles the images' GameObjects.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
using UnityEngine.Serialization;

/// <summary>
/// 今使用している入力環境(AC.cs)と合わせて
/// 使用するガイド画像を切り替える
/// </summary>
public class GuideIndicate : MonoBehaviour
{
    /// <summary>
    /// Shown (alpha 1) only while mouse or tap input is active; it is optional, because both
    /// handlers return early when it is null.
    /// </summary>
    [SerializeField]
    private CanvasGroup _closeCanvasGroup;

    /// <summary>
    /// The guide images are updated in place; each sprite array below is matched to them by index,
    /// so each array needs at least as many entries as this one.
    /// </summary>
    [SerializeField]
    private Image[] _images;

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

    private void Start()
    {
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;

        var inputType = InputSourceSeeker.instance.CurrentInputSource;

        // A source type with no branch here leaves the images as the scene set them up.
        if (inputType == InputSourceType.MouseOrTap)
        {
            ImageActive(false);
        }
        else if (inputType == InputSourceType.XInput)
        {
            ImageActive(true);
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.UnknownController)
        {
            ImageActive(true);
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.NintndoSwitchController)
        {
            ImageActive(true);
            ChangeImage(_switchImages);
        }
        else if (inputType == InputSourceType.SonyPS5Controller)
        {
            ImageActive(true);
            ChangeImage(_PSImages);
        }
        else if (inputType == InputSourceType.SonyPS4Controller)
        {
            ImageActive(true);
            if (_PS4ImagesAsNeeded.Length != 0)
            {
                ChangeImage(_PS4ImagesAsNeeded);
            }
            else
            {
                ChangeImage(_PSImages);
            }
        }
        else if (inputType == InputSourceType.Keybord)
        {
            ImageActive(true);
            ChangeImage(_keyboardImages);
        }

        if (_closeCanvasGroup == null) return;
        
        // Start sets the alpha for every source, whereas the change handler only touches it when
        // input moves into or out of mouse or tap.
        if (inputType == InputSourceType.MouseOrTap)
        {
            _closeCanvasGroup.alpha = 1;
        }
        else
        {
            _closeCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Unsubscribing stops the seeker from calling back into this destroyed component.
    /// </summary>
    protected void OnDestroy()
    {
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

    /// <summary>
    /// Each branch also requires the previous source to differ, so an event that repeats the same
    /// type changes nothing, and a type with no branch falls through untouched.
    /// </summary>
    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        if (inputType == InputSourceType.MouseOrTap
            && previousInputType != InputSourceType.MouseOrTap)
        {
            ImageActive(false);
        }
        else if (inputType == InputSourceType.XInput
                 && previousInputType != InputSourceType.XInput)
        {
            ImageActive(true);
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.UnknownController
                 && previousInputType != InputSourceType.UnknownController)
        {
            ImageActive(true);
            // Steamコントローラーはキーボード判定になってしまうので、他の判定がない場合は一番使用頻度が多いXInput
            ChangeImage(_XInputImages);
        }
        else if (inputType == InputSourceType.NintndoSwitchController
                 && previousInputType != InputSourceType.NintndoSwitchController)
        {
            ImageActive(true);
            ChangeImage(_switchImages);
        }
        else if (inputType == InputSourceType.SonyPS5Controller
                 && previousInputType != InputSourceType.SonyPS5Controller)
        {
            ImageActive(true);
            ChangeImage(_PSImages);
        }
        else if (inputType == InputSourceType.SonyPS4Controller
                 && previousInputType != InputSourceType.SonyPS4Controller)
        {
            ImageActive(true);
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
                 && previousInputType != InputSourceType.Keybord)
        {
            ImageActive(true);
            ChangeImage(_keyboardImages);
        }
        
        if (_closeCanvasGroup == null) return;
        
        // The alpha changes only when input moves into or out of mouse or tap; switching between
        // two controller types leaves it at 0.
        if (inputType == InputSourceType.MouseOrTap
            && previousInputType != InputSourceType.MouseOrTap)
        {
            _closeCanvasGroup.alpha = 1;
        }
        else if (inputType != InputSourceType.MouseOrTap
                 && previousInputType == InputSourceType.MouseOrTap)
        {
            _closeCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Walks _images in order and gives image i the sprite at index i; any extra sprites are
    /// ignored.
    /// </summary>
    private void ChangeImage(Sprite[] sprites)
    {
        int index = 0;
        foreach (var item in _images)
        {
            item.sprite = sprites[index];
            index++;
        }
    }
    
    /// <summary>
    /// Only the GameObjects are toggled, so hidden images keep the last sprite set they were given.
    /// </summary>
    private void ImageActive(bool active)
    {
        foreach (var item in _images)
        {
            item.gameObject.SetActive(active);
        }
    }
}
