/*
 * Fills a scroller cell from one SNSData entry: text, account name, optional photo and talk icon.
 * It then resizes both panels and picks the background sprite from the selection flag. When layout
 * is requested, it measures the cell and stores the height in the data's cellSize.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using Exoa.Responsive;
using SRF;
using Cysharp.Threading.Tasks;
using DG.Tweening;

public class SNSCellView : EnhancedScrollerCellView
{
	public RubyTextMeshProUGUI tweet;
	public RubyTextMeshProUGUI account;
	public Image backgroundImage;
	public Color selectedColor;
	public Color unselectedColor;
	public Sprite selectedImage;
	public Sprite unselectedImage;
	private SNSData _data;
	public ResponsiveContainer body_panel;
	public ResponsiveContainer image_panel;
	public Button btn;
	public Transform cellTrans;
	public float rectOffset;

	public Image photo;
	public Image talk;

	public void SetData(SNSData data, bool calculateLayout)
	{
		_data = data;
		tweet.UnditedText = data.someText;
		// An empty name leaves whatever account text the cell already shows.
		if(data.name.Length > 0){
			account.text = data.name;
		}
		photo.gameObject.SetActive(false);
		if(data.photo != null){
			photo.gameObject.SetActive(true);
			photo.sprite = data.photo;
		}
		if(data.isTalk){
			talk.gameObject.SetActive(true);
		}else{
			talk.gameObject.SetActive(false);
		}

		RefreshCellView();
		if(calculateLayout == true){
            Canvas.ForceUpdateCanvases();
			float totalHeight = 0;
			foreach(Transform child in cellTrans){
				totalHeight = totalHeight + child.GetComponent<RectTransform>().rect.height;
			}
			// The height is the sum of cellTrans's direct children plus the tweet's preferred
			// height, minus rectOffset; children of 40 and 60, preferred 80 and offset 20 give
			// 160.
			totalHeight = totalHeight + tweet.preferredHeight - rectOffset;
			data.cellSize = totalHeight;
		}
	}

	public override void RefreshCellView()
	{
		body_panel.Resize();
		image_panel.Resize();
		backgroundImage.sprite = _data.isSelected ? selectedImage : unselectedImage;
	}
}
