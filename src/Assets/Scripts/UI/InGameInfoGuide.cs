using UnityEngine;

public class InGameInfoGuide : MonoBehaviour {

    [SerializeField] private UnityEngine.UI.Image _inGamePanel;
    [SerializeField] private UnityEngine.UI.Image _TODOPanel;

    private enum GuideState
    {
        InGame,
        Todo,
    }
    /// <summary>
    /// Starts as InGame, the enum's first value, until ChangeTodo is called.
    /// </summary>
    private GuideState _guideState;

    // Start is called before the first frame update
    private void Start() 
    {
        // Removed again in OnDestroy so the singleton keeps no handler for a destroyed object.
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;

        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {
            GuideDisable();
        }
        else
        {
            GuideEnable();
        }
    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        // Only a switch into mouse or tap from another source hides both panels; every other
        // change, even mouse to mouse, reshows the stored panel.
        if (inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
        {
            GuideDisable();
        }
        else
        {
            GuideEnable();
        }
    }

    public void ChangeInGame()
    {
        _guideState = GuideState.InGame;
        _TODOPanel.gameObject.SetActive(false);
        _inGamePanel.gameObject.SetActive(true);
    }

    public void ChangeTodo()
    {
        _guideState = GuideState.Todo;
        _TODOPanel.gameObject.SetActive(true);
        _inGamePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reapplies the stored state without changing it.
    /// </summary>
    private void GuideEnable()
    {
        switch(_guideState)
        {
            case GuideState.InGame:
                _TODOPanel.gameObject.SetActive(false);
                _inGamePanel.gameObject.SetActive(true);
                break;

            case GuideState.Todo:
                _TODOPanel.gameObject.SetActive(true);
                _inGamePanel.gameObject.SetActive(false);
                break;
        }
    }
    private void GuideDisable()
    {
        _TODOPanel.gameObject.SetActive(false);
        _inGamePanel.gameObject.SetActive(false);
    }

    protected void OnDestroy()
    {
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }
}
