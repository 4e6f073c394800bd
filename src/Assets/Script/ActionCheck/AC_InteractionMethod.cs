namespace AC
{
	/// <summary>
	/// How hotspot interactions are chosen. ContextSensitive is 0, the default; reordering shifts
	/// stored values.
	/// </summary>
	public enum AC_InteractionMethod
	{
		/** Interactions correspond to cursor modes, or can be triggered by clicking directly on hotspots */
		ContextSensitive,
		/** Interactions must be selected from a cursor or menu, and then applied to a hotspot */
		ChooseInteractionThenHotspot,
		/** A hotspot is selected first, and then the interaction chosen */
		ChooseHotspotThenInteraction,
		/** The cursor mode's interactions are handled via a single custom script function */
		CustomScript
	}
}
