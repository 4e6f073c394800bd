using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DocTodoCellView : EnhancedScrollerCellView
{
    [SerializeField] Toggle checkBox;
    [SerializeField] TMP_Text labelText;

    RectTransform bodyRectTr;
    public RectTransform BodyRectTr { get => bodyRectTr; }

    private void Awake()
    {
        bodyRectTr = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Viewに表示内容をセットする
    /// </summary>
    /// <param name="isChecked">チェックマークを入れるか</param>
    /// <param name="label">左横に表示するテキスト</param>
    public void SetView(bool isChecked, string label)
    {
        // Setting isOn through the property also raises the toggle's onValueChanged event for any
        // listeners.
        checkBox.isOn = isChecked;

		//フォントをいじる前にグリッチ対策を行う
        label = SelrotecCommonFunc.CustomTagReplace(label);
        labelText.text = label;

		//チェックがある項目は取り消し線にする
		labelText.fontStyle = isChecked ? FontStyles.Strikethrough : FontStyles.Normal;
    }
}
