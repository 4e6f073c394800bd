/*
 * An empty component with no fields or methods.
 */
using SRDebugger.UI.Controls.Data;
using SRDebugger.UI.Other;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SubtitlesUIButton : MonoBehaviour
{


}
