/*
 * Hides ruled-line objects on start so that only as many stay active as the text length needs.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// テキストの長さに応じて罫線の表示数を切り替える.
/// </summary>
public class CellLines : MonoBehaviour
{
    // 1行あたりの文字数
    [SerializeField]
    private int _current;

    [SerializeField]
    private TextMeshProUGUI _tmp;

    [SerializeField]
    private GameObject[] _lines;

    private void Start()
    {
        var lineCount = CheckLine(_tmp.text);
        var index = 0;
        foreach (var line in _lines)
        {
            if (lineCount < index)
            {
                line.SetActive(false);
            }
            index++;
        }
    }

    /// <summary>
    /// 文字数から追加で必要な行数を求める.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private int CheckLine(string str)
    {
        var length = str.Length;
        var count = 0;
        var perLine = _current;
        // A per-line value of zero or less returns 0 and avoids an endless loop; exact multiples
        // count one less, so 20 at 10 gives 1.
        while (perLine > 0 && length > perLine)
        {
            length -= perLine;
            count++;
        }
        return count;
    }
}
