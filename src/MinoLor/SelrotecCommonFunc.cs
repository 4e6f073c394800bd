/*
 * Static helpers that turn script labels into numeric document types and voice emotion names,
 * rewrite custom text tags into TextMeshPro color markup, and count badges for the research memo
 * and the people chart. Both badge counts and the badge check look up a child named "_Logic" under
 * a fixed scene path. They read its DocResearchItems component and compare its memoItemIDs against
 * the items the Adventure Creator runtime inventory holds. Each child of that logic object lines
 * up, by position, with one entry of memoItemIDs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AC;
using TMPro;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using Rewired;
using Febucci.UI;
using MoreMountains.Feedbacks;

public static class SelrotecCommonFunc
{
    /// <summary>
    /// Known labels map to fixed codes, and any other label is read as a number after trimming. A
    /// blank or whitespace-only label gives 0, and a label that is not numeric makes int.Parse
    /// throw FormatException.
    /// </summary>
    public static int GetDocType(string docTypeLabel)
    {
        switch (docTypeLabel)
        {
            case "人物": return 998;
            case "TODO空白": return 1001;
            case "TODO完了": return 1002;
            case "日記": return 1003;
            case "都市伝説": return 1004;
            case "画像": return 1005;
            case "調査": return 1006;
            case "データベース": return 1007;
            default: return docTypeLabel.Trim().Length > 0 ? int.Parse(docTypeLabel.Trim()) : 0;
        }
    }

    // ボイスの感情値
    public static string GetEmotionValue(string emotionLabel)
    {
        //慌てる焦る ボイスファイル名は panic となっている。spriteの焦るボイス名「phone_panic」
        //微笑む ボイスファイル名は smile となっている。spriteの微笑むボイス名「phone_smile」
        switch (emotionLabel)
        {
            // Maps a Japanese emotion label to the English name used for voice and sprite lookups.
            // Labels with the 電話 prefix usually map to the same name with a phone_ prefix.
            case "通常": return "normal";
            case "電話通常": return "phone_normal";

            case "笑う": return "laugh";
            case "電話笑う": return "phone_laugh";

            case "悲しむ": return "sad";
            case "悲しむ2": return "sad2";
            case "電話悲しむ": return "phone_sad";
            case "電話泣き": return "phone_sad2";

            case "喜ぶ": return "happy";
            case "電話喜ぶ": return "phone_happy";
            case "怒る": return "angry";
            case "電話怒る": return "phone_angry";

            case "驚く": return "surprise";
            case "電話驚く": return "phone_surprise";

            case "電話着信": return "call";
            case "電話": return "phone";

            case "メガネ": return "glasses";

            case "神妙": return "mysterious";
            case "電話神妙": return "phone_mysterious";

            case "怖がる": return "fear";
            case "電話怖がる": return "phone_fear";

            case "悲鳴": return "scream";
            case "マスク・ド・廻屋": return "masked";

            case "困惑": return "confuse";
            case "電話困惑": return "phone_confuse";

            case "微笑": return "smile";
            case "電話微笑": return "phone_smile";

            case "焦る": return "panic";
            case "電話焦る": return "phone_panic";

            case "呆れる": return "amazed";
            case "電話呆れる": return "phone_amazed";

            case "迫真": return "veracity";
            case "電話迫真": return "phone_veracity";

            case "気が重い": return "heavy";
            case "電話気が重い": return "phone_heavy";

            case "関心": return "interested";
            case "電話関心": return "phone_interested";

            case "疑問": return "question";
            case "電話疑問": return "phone_question";

            case "腕見せ": return "arm";        // 斎場で使用
            case "呪い": return "curse";        // 斎場で使用
            case "呪い2": return "curse2";      // 斎場で使用
            case "病気": return "sick";         // 斎場で使用
            case "病気2": return "sick2";       // 斎場で使用
            case "拘束怒る": return "angry_bind";       // 斎場で使用
            case "拘束焦る": return "panic_bind";       // 斎場で使用
            case "手帳思案": return "note";     // 標本No3-1 ～ No4 で使用
            case "画面凝視": return "phone2";       // 標本No3-1 ～ No3-2 で使用
            case "手帳電話思案": return "phone_note";   // 標本No3-1 ～ No3-2 で使用

            case "落ち着け": return "calmdown";  // 標本No3-1 ～ No3-2 で使用
            case "シリアス": return "serious";  // 標本No3-1 ～ No3-2 で使用

            case "車寝": return "sleep";

            // An unknown label gives an empty string, not an exception.
            default: return "";
        }
    }


    /// <summary>
    /// Runs four passes in a fixed order: &lt;word1&gt;, &lt;word2&gt;, &lt;word3&gt;, then
    /// &lt;b&gt;. Each pass removes its tag pair and either wraps the inner text in a color tag or,
    /// for &lt;word2&gt;, keeps only the inner text. Example: "a&lt;word1&gt;X&lt;/word1&gt;b"
    /// becomes "a&lt;color=#ffc926&gt;X&lt;/color&gt;b".
    /// </summary>
    public static string CustomTagReplace(string srcString)
    {
        string temp = srcString;

        string startToken1 = "<word1>";
        string endToken1 = "</word1>";

        // In Japanese, every "、" in the whole string becomes a half-width space before any tag is
        // handled.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.日本語)
        {
            //カギ括弧の中の、を半角スペースにする
            temp = temp.Replace("、", " ");
        }

        // <word1> を消し色をかける
        int startIndex1 = temp.IndexOf(startToken1);
        // Each round searches again from the start of the string, because the replacement step
        // changes the indices.
        while (startIndex1 != -1)
        {
            int endIndex1 = temp.IndexOf(endToken1, startIndex1);
            // An opening tag with no closing tag after it ends this pass, and that tag and any
            // later ones of this kind stay in the text.
            if (endIndex1 == -1)
            {
                break;
            }

            // The full span from the opening tag through the closing tag. string.Replace then
            // swaps every identical copy of this span at once, not only the first one.
            string renameWord1 = temp.Substring(startIndex1, endIndex1 - startIndex1 + endToken1.Length);
            // タグの中身だけ取り出す
            var endIndex3 = startIndex1 + startToken1.Length;
            var diff = endIndex1 - endIndex3;
            string renameWordTemp3 = temp.Substring(endIndex3, diff);

            // 置換
            temp = temp.Replace(renameWord1, "<color=#ffc926>" + renameWordTemp3 + "</color>");
            startIndex1 = temp.IndexOf(startToken1);
        }

        // <word2> を消す
        string startToken2 = "<word2>";
        string endToken2 = "</word2>";
        startIndex1 = temp.IndexOf(startToken2);
        while (startIndex1 != -1)
        {
            int endIndex1 = temp.IndexOf(endToken2, startIndex1);
            if (endIndex1 == -1)
            {
                break;
            }

            string renameWord2 = temp.Substring(startIndex1, endIndex1 - startIndex1 + endToken2.Length);
            // タグの中身だけ取り出す
            var startIndex4 = startIndex1 + startToken2.Length;
            var diff = endIndex1 - startIndex4;
            string renameWordTemp4 = temp.Substring(startIndex4, diff);

            // 置換
            temp = temp.Replace(renameWord2, renameWordTemp4);
            // The <word2> pass keeps only the inner text and adds no color.
            startIndex1 = temp.IndexOf(startToken2);
        }

        // <word3> を消し色をかける
        string startToken3 = "<word3>";
        string endToken3 = "</word3>";
        startIndex1 = temp.IndexOf(startToken3);
        while (startIndex1 != -1)
        {
            int endIndex1 = temp.IndexOf(endToken3, startIndex1);
            if (endIndex1 == -1)
            {
                break;
            }

            string renameWord3 = temp.Substring(startIndex1, endIndex1 - startIndex1 + endToken3.Length);
            // タグの中身だけ取り出す
            var endIndex4 = startIndex1 + startToken3.Length;
            var diff = endIndex1 - endIndex4;
            string renameWordTemp5 = temp.Substring(endIndex4, diff);

            // 置換
            temp = temp.Replace(renameWord3, "<color=#7AE9FF>" + renameWordTemp5 + "</color>");
            startIndex1 = temp.IndexOf(startToken3);
        }

        // <b> を消し、赤字にする
        startToken1 = "<b>";
        // The <b> pass runs last, so bold tags inside text already converted by the earlier passes
        // are still recolored.
        endToken1 = "</b>";
        startIndex1 = temp.IndexOf(startToken1);
        while (startIndex1 != -1)
        {
            int endIndex1 = temp.IndexOf(endToken1, startIndex1);
            if (endIndex1 == -1)
            {
                break;
            }

            string renameWord4 = temp.Substring(startIndex1, endIndex1 - startIndex1 + endToken1.Length);
            // タグの中身だけ取り出す
            var startIndex5 = startIndex1 + startToken1.Length;
            var diff = endIndex1 - startIndex5;
            string renameWordTemp6 = temp.Substring(startIndex5, diff);
            // 置換
            temp = temp.Replace(renameWord4, "<color=#ff8080>" + renameWordTemp6 + "</color>");
            startIndex1 = temp.IndexOf(startToken1);
        }

        return temp;
    }

    /// <summary>
    /// Counts the research memo children whose item the player does not yet hold, in child order.
    /// Counting stops at the first child whose prerequisite item in memoItemIDs is missing or has a
    /// count of 0 or less. Example: A held is skipped; B not held with an empty prerequisite counts
    /// 1; C with an unheld prerequisite stops the loop, so the result is 1.
    /// </summary>
    public static int GetResearchBadgeCount()
    {
        int badgeCount = 0;
        GameObject actObject;
        try
        {
            // If the lookup throws, the result is 0, with no log.
            actObject = UtilGameObject.Find<GameObject>("_SetGeometry/調査メモ/_Logic");
        }
        catch (System.Exception e)
        {
            return 0;
        }
        DocResearchItems docResearchItems = null;
        if (actObject.GetComponent<DocResearchItems>())
        {
            docResearchItems = actObject.GetComponent<DocResearchItems>();
        }
        else
        {
            return 0;
        }

        int docResearchItemsIdx = 0;
        // docResearchItemsIdx moves forward once for each child, so memoItemIDs must have an entry
        // for every child the loop reaches.
        foreach (Transform childTransform in actObject.transform)
        {
            // 割り振りするアイテム名に対応するバッチを見つける
            var objNameList = childTransform.name.Split(":");
            // Child names must contain ':'. The trimmed text after the first colon is the
            // inventory item key, and a name without a colon throws IndexOutOfRangeException.
            string itemKey = objNameList[1].Trim();

            var item = KickStarter.runtimeInventory.GetItem(itemKey);
            // Items already held are not counted, but their index still moves forward to keep the
            // children and memoItemIDs in step.
            if (item != null && KickStarter.runtimeInventory.GetCount(item.id) > 0)
            {
                docResearchItemsIdx++;
                continue;
            }

            // An empty entry means the child has no prerequisite and is always counted.
            if (docResearchItems.memoItemIDs[docResearchItemsIdx] != "")
            {
                var tempItem = KickStarter.runtimeInventory.GetItem(docResearchItems.memoItemIDs[docResearchItemsIdx]);
                // break, not continue: once a prerequisite is unmet, none of the later children
                // are counted.
                if (tempItem == null) break;
                if (tempItem.count <= 0) break;
            }
            badgeCount++;
            docResearchItemsIdx++;
        }

        return badgeCount;
    }

    /// <summary>
    /// Works the same as GetResearchBadgeCount, but for the people chart. Item keys get the "[人物]"
    /// prefix, and a failed lookup is logged before 0 is returned.
    /// </summary>
    public static int GetPeopleBadgeCount()
    {
        int badgeCount = 0;
        GameObject actObject;
        try
        {
            actObject = UtilGameObject.Find<GameObject>("_SetGeometry/人物相関図/_Logic");
        }
        catch (System.Exception e)
        {
            Debug.LogError("人物相関図が見つかりませんでした。");
            return 0;
        }
        DocResearchItems docPeoplesResearchItems = null;
        if (actObject.GetComponent<DocResearchItems>())
        {
            docPeoplesResearchItems = actObject.GetComponent<DocResearchItems>();
        }
        else
        {
            Debug.LogError("人物相関図アイテムリストが見つかりませんでした。");
            return 0;
        }

        int docResearchItemsIdx = 0;
        foreach (Transform childTransform in actObject.transform)
        {
            // 割り振りするアイテム名に対応するバッチを見つける
            var objNameList = childTransform.name.Split(":");
            string itemKey = "[人物]" + objNameList[1].Trim();
            var item = KickStarter.runtimeInventory.GetItem(itemKey);
            if (item != null && KickStarter.runtimeInventory.GetCount(item.id) > 0)
            {
                docResearchItemsIdx++;
                continue;
            }

            if (docPeoplesResearchItems.memoItemIDs[docResearchItemsIdx] != "")
            {
                var tempItem = KickStarter.runtimeInventory.GetItem(docPeoplesResearchItems.memoItemIDs[docResearchItemsIdx]);
                if (tempItem == null) break;
                if (tempItem.count <= 0) break;
            }
            badgeCount++;
            docResearchItemsIdx++;
        }

        return badgeCount;
    }

    /// <summary>
    /// Returns true if itemLabel is listed in memoItemIDs of the research memo and, if it is not
    /// there, of the people chart. A missing research memo returns false without checking the
    /// people chart.
    /// </summary>
    public static bool IsCheckBadgeItem(string itemLabel)
    {
        bool retBadge = false;
        GameObject actObject;
        try
        {
            actObject = UtilGameObject.Find<GameObject>("_SetGeometry/調査メモ/_Logic");
        }
        catch (System.Exception e)
        {
            Debug.LogError("調査メモが見つかりませんでした。");
            return retBadge;
        }
        DocResearchItems docResearchItems = null;
        if (actObject.GetComponent<DocResearchItems>())
        {
            docResearchItems = actObject.GetComponent<DocResearchItems>();
        }
        else
        {
            Debug.LogError("調査メモアイテムリストが見つかりませんでした。");
            return retBadge;
        }

        retBadge = docResearchItems.memoItemIDs.Contains(itemLabel);

        if (retBadge) return retBadge;

        // This second lookup runs only when the research memo list did not contain the label.
        try
        {
            actObject = UtilGameObject.Find<GameObject>("_SetGeometry/人物相関図/_Logic");
        }
        catch (System.Exception e)
        {
            Debug.LogError("人物相関図が見つかりませんでした。");
            return retBadge;
        }
        docResearchItems = null;
        if (actObject.GetComponent<DocResearchItems>())
        {
            docResearchItems = actObject.GetComponent<DocResearchItems>();
        }
        else
        {
            Debug.LogError("人物相関図アイテムリストが見つかりませんでした。");
            return retBadge;
        }

        retBadge = docResearchItems.memoItemIDs.Contains(itemLabel);

        return retBadge;
    }
}
