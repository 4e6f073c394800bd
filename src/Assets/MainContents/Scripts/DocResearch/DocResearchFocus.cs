/*
 * Shows the up and down markers only while this object is the EventSystem's current selection. The
 * markers pulse between their normal scale and 1.07 on a 0.8 s yoyo loop. The tweens start in
 * Start, pause when the object is disabled, resume when it is enabled, and are killed when it is
 * destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DocResearchFocus : MonoBehaviour
{
    [SerializeField] private Selectable _selectable;

    [SerializeField] private Transform _upTransform;
    [SerializeField] private Transform _downTransform;

    public Selectable Selectable
    {
        get { return _selectable; }
    }

    void Update()
    {
        // Polled every frame. The two conditions are complementary, so exactly one branch runs.
        if (EventSystem.current.currentSelectedGameObject == this.gameObject)
        {
            _upTransform.gameObject.SetActive(true); _downTransform.gameObject.SetActive(true);
        }
        if (EventSystem.current.currentSelectedGameObject != this.gameObject)
        {
            _upTransform.gameObject.SetActive(false); _downTransform.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        // A loop count of -1 makes the pulse repeat indefinitely.
        _upTransform.DOScale(new Vector3(1.07f, 1.07f, 1.07f), 0.8f).SetLoops(-1, LoopType.Yoyo);
        _downTransform.DOScale(new Vector3(1.07f, 1.07f, 1.07f), 0.8f).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnEnable()
    {
        _upTransform.DOPlay(); _downTransform.DOPlay();
    }

    private void OnDisable()
    {
        _upTransform.DOPause(); _downTransform.DOPause();
    }

    private void OnDestroy()
    {
        // Passing false kills the tweens without jumping them to their end values.
        _upTransform.DOKill(false);
        _downTransform.DOKill(false);
    }
}
