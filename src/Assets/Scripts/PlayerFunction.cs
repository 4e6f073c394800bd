/*
 * Forwards a badge-item check for an item label to SelrotecCommonFunc and returns its result.
 */
using AC;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class PlayerFunction : MonoBehaviour
{
        public bool IsCheckSceneSiryo(string itemLabel)
        {
            return SelrotecCommonFunc.IsCheckBadgeItem(itemLabel);
        }
}
