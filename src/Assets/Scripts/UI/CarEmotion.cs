using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AC;

[System.Serializable]
public class CarEmotionPair
{
    public string key;
    public Sprite value;
}

/*
    Macthesで使用される、車の Playr/Other 側の表示を変えるためのクラス
*/
public class CarEmotion : MonoBehaviour
{
    public List<CarEmotionPair> spriteList = new List<CarEmotionPair>();  // キーと値のペアをリストで管理する
    private Image image;    // CarEmotionにアタッチしなければならない、Imageをここで取得する

    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// 指定されたキーのスプライトに差し替える
    /// </summary>
    /// <param name="token"> スプライトのキー </param>
    public void Change(string token)
    {
        // Every pair is checked without stopping, so with duplicate keys the last match wins; an
        // unknown token leaves the sprite unchanged.
        foreach (var pair in spriteList)
        {
            if (pair.key == token)
            {
                image.sprite = pair.value;
            }
        }
    }
}
