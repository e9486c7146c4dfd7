/*
 * Lists mailbox items as selectable buttons and applies the ones the player accepts. Init clears
 * the buttons from an earlier opening, clones the hidden template once per item and rebinds the
 * select-all toggle and accept button. Accept removes each selected item from the mailbox,
 * destroys its button and passes it to Process, which checks expiry and sender, then acts on the
 * gift type. Accepting at least one item closes the popup; accepting none shows a hint.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailBoxPopup : IngamePopup
{
	public MailBoxButton buttonPrefab;

	public GameObject panel;

	public UIToggle selectAllButton;

	public UIButton acceptButton;

	public GameObject noMessagesObject;

	/// <summary>
	/// Passed with each row's index to SetPosition to lay the rows out.
	/// </summary>
	public int paddingY = 160;

	private List<MailBoxButton> items = new List<MailBoxButton>();

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(MailBoxPopup));
	}

	public static void ShowPopup()
	{
		if (PopupExists())
		{
			MailBoxPopup mailBoxPopup = PrefabLibrary.GetPreloadedPopup(typeof(MailBoxPopup)) as MailBoxPopup;
			mailBoxPopup.Init();
			mailBoxPopup.StartAnimation();
		}
		else
		{
			Debug.LogWarning("MailBoxPopup not found!");
		}
	}

	private void Init()
	{
		// The template stays hidden so it never shows as a mailbox item itself.
		NGUITools.SetActiveSelf(buttonPrefab.gameObject, false);
		// The list is rebuilt on each Init, once the buttons of an earlier opening are gone.
		foreach (MailBoxButton item in items)
		{
			NGUITools.Destroy(item.gameObject);
		}
		items.Clear();
		if (MailBox.Count() > 0)
		{
			int index = 0;
			foreach (MailboxItem mailboxItem in MailBox.GetItems())
			{
				MailBoxButton button = NGUITools.AddChild(panel, buttonPrefab.gameObject).GetComponent<MailBoxButton>();
				button.SetItem(mailboxItem);
				button.SetPosition(index, paddingY);
				index++;
				NGUITools.SetActiveSelf(button.gameObject, true);
				items.Add(button);
			}
			NGUITools.SetActive(noMessagesObject, false);
		}
		else
		{
			NGUITools.SetActive(noMessagesObject, true);
		}
		// Set replaces earlier handlers, so reopening does not stack them.
		EventDelegate.Set(selectAllButton.onChange, SelectAll);
		EventDelegate.Set(acceptButton.onClick, Accept);
	}

	private void SelectAll()
	{
		if (items != null)
		{
			foreach (MailBoxButton item in items)
			{
				// Every row takes the toggle's current value, in both directions.
				item.Selected = selectAllButton.value;
			}
		}
	}

	private void Accept()
	{
		int count = 0;
		// The loop walks a copy, because selected buttons are removed from items inside it.
		List<MailBoxButton> list = new List<MailBoxButton>(items);
		foreach (MailBoxButton item in list)
		{
			if (item.Selected)
			{
				MailboxItem mailboxItem = item.getMailboxItem();
				// The result only picks the log message; the steps below run either way.
				if (MailBox.RemoveByMailboxItem(mailboxItem))
				{
					Debug.Log("Item used: " + mailboxItem);
				}
				else
				{
					Debug.Log("Failed to use item: " + mailboxItem);
				}
				items.Remove(item);
				Object.Destroy(item.gameObject);
				Process(mailboxItem);
				count++;
			}
		}
		if (count > 0)
		{
			// For example, accepting 2 items sends the update text "We removed 2 items in mail
			// box".
			GuiBase.UpdateResourceListeners(ResourceType.Mail, "We removed " + count + " items in mail box");
			Close();
		}
		else
		{
			SmallItemPopup.ShowPopup(Icons.Gift, "Have to check at least one gift!");
		}
	}

	private void Process(MailboxItem item)
	{
		// By now Accept has already removed the item and its button, so an expired item is simply
		// dropped.
		if (item.Expired())
		{
			Debug.LogWarning("Cannot use " + item.type + " since expired");
			return;
		}
		FriendInfo friendInfo = Friends.GetFriendInfo(item.senderUid);
		// A missing friend is allowed when the sender is this client or the item is a message.
		if (friendInfo == null && item.senderUid != Auth.GetClientUid() && item.type != GiftType.MESSAGE)
		{
			Debug.LogError("Sender does not exist: " + item.senderUid);
			return;
		}
		// The list may hold a null entry when the sender is this client or the item is a message.
		List<FriendInfo> list = new List<FriendInfo>();
		list.Add(friendInfo);
		switch (item.type)
		{
		case GiftType.LIFE:
			// A life gift adds one life locally, stamped with the current UTC time.
			Wealth.AddLocally(WealthType.LIVES, 1, TransactionType.LifeGift, System.DateTime.UtcNow);
			GuiBase.UpdateResourceListeners(ResourceType.Life, "We consumed the life gift");
			break;
		case GiftType.UNLOCK:
			// UNLOCK and GIFT requests are accepted the same way, with the single sender and the
			// item id.
			Friends.AcceptGiftRequest(list, item.id);
			Debug.Log("Unlock key request accepted");
			break;
		case GiftType.GIFT:
			Friends.AcceptGiftRequest(list, item.id);
			Debug.Log("Life request accepted");
			break;
		case GiftType.MESSAGE:
			Debug.Log("Process message request: give bonuses to user");
			ProcessMessageRewards(item);
			break;
		default:
			Debug.LogWarning("Mailbox popup doesn't know how to process request: " + item.type);
			break;
		}
	}

	private void ProcessMessageRewards(MailboxItem item)
	{
		foreach (BonusItem bonusItem in item.items)
		{
			// A bonus type that is not a RewardType name is skipped; the other rewards are still given.
			RewardType rewardType;
			if (System.Enum.TryParse(bonusItem.type, out rewardType))
			{
				RewardHelper.Process(rewardType, bonusItem.amount, bonusItem.item, bonusItem.item);
			}
		}
	}
}
