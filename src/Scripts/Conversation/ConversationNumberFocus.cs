/*
 * Each time it is enabled, moves this object to the last sibling slot so it draws above its UI
 * siblings.
 */
using UnityEngine;

public class ConversationNumberFocus : MonoBehaviour
{

    [SerializeField] private RectTransform _rectTransform;

    private void Reset()
    {
        _rectTransform = this.gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {

        int childCount = this.transform.parent.childCount;

        this.gameObject.transform.SetSiblingIndex(childCount - 1);

    }

}
