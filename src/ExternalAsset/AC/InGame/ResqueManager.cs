/*
 * Holds inspector-set episode buttons and two text labels, with no logic of its own.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResqueManager : MonoBehaviour
{
    public List<Button> episodeButtons;

    public TMP_Text formatText;
    public TMP_Text formatTextAR;
}
