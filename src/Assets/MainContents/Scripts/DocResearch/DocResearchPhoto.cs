/*
 * Holds settings for one research photo: its number, text-selection flags and number list, read
 * state, an image-changed flag, the new icon, and ruby and RTL labels.
 */
using RTLTMPro;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchPhoto : MonoBehaviour
{
	public int no;

	public bool textNoChange;

	public bool textFromList;

	public bool alreadyRead;

	public List<int> textNoList = new List<int>();

	public bool imageChanged = true;

	[SerializeField] private Image newIcon;

	[SerializeField] public RubyTextMeshProUGUI labelText;
	[SerializeField] public RTLTextMeshPro labelTextAR;

	public void SetNewIconVisible(bool visible)
	{
		newIcon.gameObject.SetActive(visible);
	}
}
