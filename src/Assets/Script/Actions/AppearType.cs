namespace AC
{
	/// <summary>
	/// When a menu appears. Fifteen members are numbered 0 to 14 in order, so Manual is the default
	/// and OnViewDocument is 14; inserting one shifts every later stored value.
	/// </summary>
	public enum AppearType
	{
		/** Is only visible on a on/off trigger */
		Manual,
		/** Is only visible when the cursor hovers over it */
		MouseOver,
		/** Is only visible during Conversations */
		DuringConversation,
		/** Appears when a key is pressed */
		OnInputKey,
		/** Only appears when the cursor is a certain type */
		OnInteraction,
		/** Only appears when the cursor clicks on it */
		OnHotspot,
		/** Only appears when turned on zero seconds after speech is played */
		WhenSpeechPlays,
		/** Shown during gameplay, and hidden when a Cutscene, Conversation or Paused is active */
		DuringGameplay,
		/** Only appears when the container is opened */
		OnContainer,
		/** Only appears when a scene is being loaded */
		WhileLoading,
		/** Only appears when a Cutscene is playing*/
		DuringCutscene,
		/** Only appears when an Inventory item is selected */
		WhileInventorySelected,
		/** Appears except when the Game is paused */
		ExceptWhenPaused,
		/** Only appears while gameplay is active, or when a Conversation is running */
		DuringGameplayAndConversations,
		/** Only appears when the Document is being viewed */
		OnViewDocument
	}
}
