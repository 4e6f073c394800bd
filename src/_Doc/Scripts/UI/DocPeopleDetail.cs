/*
 * Shows one person's details by writing the given strings into four ruby text fields and the given
 * texture into a RawImage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocPeopleDetail : MonoBehaviour
{	
    /// <summary>
    /// These must be assigned in the Inspector before ShowDetail is called, since it writes to each
    /// one.
    /// </summary>
    [SerializeField]
    private RubyTextMeshProUGUI nameText, jobText, ageText, memoText;

    [SerializeField]
    private RawImage pictureImage;

    /// <summary>
    /// 名前、職業、年齢、情報テキスト、写真を変更する
    /// </summary>
    /// <param name="name">名前</param>
    /// <param name="job">職業</param>
    /// <param name="age">年齢</param>
    /// <param name="memo">情報テキスト</param>
    /// <param name="picture">写真</param>
    public void ShowDetail(string name, string job, string age, string memo, Texture picture)
    {
        nameText.UnditedText = name;
        jobText.UnditedText = job;
        // Age arrives as a string, so the caller formats it.
        ageText.UnditedText = age;
        memoText.UnditedText = memo;

        pictureImage.texture = picture;
    }
}
