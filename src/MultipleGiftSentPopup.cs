/*
 * Shows the preloaded gift-sent popup and stores onClose, which may be null.
 */
using System;
using UnityEngine;

public class MultipleGiftSentPopup : IngamePopup
{
	public static void ShowPopup(System.Action onClose = null)
	{
		MultipleGiftSentPopup multipleGiftSentPopup = PrefabLibrary.GetPreloadedPopup(typeof(MultipleGiftSentPopup)) as MultipleGiftSentPopup;
		multipleGiftSentPopup.onClose = onClose;
		multipleGiftSentPopup.StartAnimation();
	}
}
