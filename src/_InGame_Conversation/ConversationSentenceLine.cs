/*
 * Holds the UI parts of one sentence line and the state of its word choice.
 */
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationSentenceLine : UnityEngine.MonoBehaviour
{
	public LayoutGroup sentenceLayout;
	public RubyTextMeshProUGUI txtBefore;
	public RTLTMPro.RTLTextMeshPro txtBeforeAR;
	public ConversationSentenceButton btn;
	public RubyTextMeshProUGUI txtAfter;
	public RTLTMPro.RTLTextMeshPro txtAfterAR;
	
	public int idxClear;
	/// <summary>
	/// -1 means no choice has been made for this line yet.
	/// </summary>
	public int idxSelect = -1;
}
