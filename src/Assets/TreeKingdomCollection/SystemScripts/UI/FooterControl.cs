/*
 * Hides the footer band while a menu titled SubtitlesBG, ItemGet or Conversation turns on, and
 * shows it again when one of those menus turns off. The handlers are attached only while this
 * component is enabled.
 */
using UnityEngine;
using AC;

public class FooterControl : MonoBehaviour
{
	[SerializeField] private GameObject _footerBand;

	private void OnEnable()
	{
		EventManager.OnMenuTurnOn += OnMenuTurnOn;
		EventManager.OnMenuTurnOff += OnMenuTurnOff;
	}

	private void OnDisable()
	{
		// Detaches the handlers so that a disabled footer gets no menu callbacks.
		EventManager.OnMenuTurnOn -= OnMenuTurnOn;
		EventManager.OnMenuTurnOff -= OnMenuTurnOff;
	}

	private void OnMenuTurnOn(Menu _menu, bool isInstant)
	{
		if (_menu.title == "SubtitlesBG" || _menu.title == "ItemGet" || _menu.title == "Conversation")
		{
			_footerBand.SetActive(false);
		}
	}

	private void OnMenuTurnOff(Menu _menu, bool isInstant)
	{
		if (_menu.title == "SubtitlesBG" || _menu.title == "ItemGet" || _menu.title == "Conversation")
		{
			_footerBand.SetActive(true);
		}
	}
}
