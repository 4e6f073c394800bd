/*
 * Switches a dot between on and off by toggling onObject, by swapping the Image sprite, or by
 * both, depending on which inspector fields are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorDot : MonoBehaviour
{

	#region Inspector Fields

	[Tooltip("オブジェクトでON/OFFを切り替える場合に設定")]
	[SerializeField] protected GameObject onObject;

	[Tooltip("スプライトでON/OFFを切り替える場合に設定")]
	[SerializeField] protected Sprite onSprite;

	#endregion


	#region Protected Fields

	/// <summary>
	/// スプライトによる表示切替の際に使用する、Imageコンポーネント
	/// </summary>
	protected Image bodyImage;

	/// <summary>
	/// OFF状態の時のスプライト。Imageコンポーネントから取得したデフォルトのスプライトを保持する
	/// </summary>
	protected Sprite offSprite;

	#endregion


	#region Public Functions

	public void ChangeDotState(bool isOn)
	{
		if (onObject != null)
		{
			onObject.SetActive(isOn);
		}

		if(onSprite != null)
		{
			// The Image and its current sprite are cached on first use, so whatever sprite is
			// showing at the first call becomes the off sprite.
			if (bodyImage == null)
			{
				bodyImage = GetComponent<Image>();
				offSprite = bodyImage.sprite;
			}

			bodyImage.sprite = isOn ? onSprite : offSprite;
		}
	}

	#endregion
}
