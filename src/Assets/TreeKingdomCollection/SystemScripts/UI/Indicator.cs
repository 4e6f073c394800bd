/*
 * Shows page dots. SetIndcatorDisplay adds IndicatorDot instances only when the page total changes
 * and hides any spare dots. It then lights the dot for the 1-based current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class Indicator : MonoBehaviour
{

	#region Inspector Fields

	[SerializeField] private IndicatorDot dotPrefab;
	[SerializeField] protected Transform dotParent;

	#endregion


	#region Public Fields

	protected List<IndicatorDot> dotInstances = new List<IndicatorDot>();

	public void SetIndcatorDisplay(int currentPage, int totalPage)
	{
		// totalPage starts at -1, so the first call always rebuilds the dots.
		var reset = this.totalPage != totalPage;
		this.totalPage = totalPage;
		this.currentPage = currentPage;

		if (reset)
		{
			// Dots are only ever added. For example, with 3 dots and a total of 5, two are
			// created; a later total of 2 creates none and hides the other three.
			for (int i = totalPage - dotInstances.Count; i > 0; i--)
			{// 足りないドットを設置
				var dot = Instantiate(dotPrefab, dotParent);

				dotInstances.Add(dot);
			}

			for (int i = 0; i < dotInstances.Count; i++)
			{// ドットを表示非表示にする
				dotInstances[i].gameObject.SetActive(i < totalPage);
			}
		}

		for (int i = 0; i < totalPage; i++)
		{// ドットの表示状態の切替
			// currentPage is 1-based, so page 1 lights the dot at index 0.
			dotInstances[i].ChangeDotState(i + 1 == currentPage);
		}
	}

	#endregion


	#region Fields

	/// <summary>
	/// 総ページ数
	/// </summary>
	private int totalPage = -1;

	/// <summary>
	/// 現在ページ数
	/// </summary>
	private int currentPage = -1;

	#endregion
}
