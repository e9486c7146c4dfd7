/*
 * Keeps up to 30 gifts in a static list that is cached from a prefs string holding them as a JSON
 * array. Reads go through GetItemsAndExpire, which loads the list on first use and by default
 * drops expired or null entries, rewriting prefs only when something was dropped. Add and the two
 * remove methods load without expiring, change the cached list in place and persist it with
 * SaveToPrefs, which refuses a list over capacity. Each new gift expires three days after it is
 * added.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Linq;
using UnityEngine;


public class MailBox
{
    /// <summary>
    /// Null until the first read and again after CleanAll; the next read then reloads it from
    /// prefs.
    /// </summary>
    static List<MailboxItem> items;

	/// <summary>
	/// Three days in milliseconds: 1000*60*60*24*3 = 259,200,000, worked out in long arithmetic.
	/// </summary>
	const long EXPIRATION_TIME = ((long)1000*60*60*24) * 3;
    const int capacity = 30;

    public static List<MailboxItem> GetItems()
    {
        return GetItemsAndExpire();
    }

    public static void CleanAll()
    {
        // Clears the stored prefs and the cached list, which is read again from the empty prefs.
        Prefs.SetString(PrefsKind.mailbox_prefs, string.Empty);
        items = null;
    }

    static List<MailboxItem> GetItemsAndExpire(bool expire = true)
    {
        if (items == null)
        {
            items = Deserialize(Prefs.GetString(PrefsKind.mailbox_prefs));
        }

        if (expire)
        {
            Expire();
        }

        return items;
    }

    static void Expire()
    {
        // The list is rebuilt rather than filtered in place, so a caller still holding the old
        // list keeps seeing the expired items.
        var oldItems = items;
        items = new List<MailboxItem>();

        foreach (var item in oldItems)
        {
            if (item != null && !item.Expired())
            {
                items.Add(item);
            }
            else
            {
                Debug.Log(item + " expired");
            }
        }

        // Only a changed count triggers a save, so a read with nothing expired leaves prefs
        // untouched.
        if (items.Count != oldItems.Count)
        {
            SaveToPrefs(items);
        }
    }

    static string Serialize(List<MailboxItem> items)
    {
        if (items == null || items.Count == 0)
        {
            return string.Empty;
        }

        JSONArray json = new JSONArray();
        foreach (var item in items)
        {
            if (item != null)
            {
                json.Add(item.SerializeJson());
            }
        }

        return json.ToString();
    }

    static List<MailboxItem> Deserialize(string json)
    {
        var items = new List<MailboxItem>();
        if (json == null || json == string.Empty)
        {
            return items;
        }

        var array = JSONArray.Parse(json);
        foreach (JSONValue jsonValue in array)
        {
            // Each element is turned back into text and parsed again by MailboxItem.Deserialize.
            items.Add(MailboxItem.Deserialize(jsonValue.ToString()));
        }
        return items;
    }

    public static int Count()
    {
        return GetItemsAndExpire().Count;
    }

    public static int FreeSlots()
    {
        // For example, 27 stored items leave 3 free slots.
        return capacity - Count();
    }

    public static bool HasFreeSlots()
    {
        return FreeSlots() > 0;
    }

    public static bool Contains(GiftResponse gift)
    {
        foreach (var item in GetItemsAndExpire())
        {
            if (gift.id == item.id)
            {
                return true;
            }
        }
        return false;
    }

    public static bool Add(GiftResponse gift)
    {
        if (Contains(gift))
        {
            return false;
        }

        if (!HasFreeSlots())
        {
            return false;
        }

        long timestamp = Utils.UnixTimeMillis() + EXPIRATION_TIME;
        var mailBoxItem = new MailboxItem(gift.id, gift.type, gift.uid, gift.data, timestamp);
        // Contains and HasFreeSlots have already run an expiring read, so loading without expiring
        // here reuses that freshly filtered list.
        var items = GetItemsAndExpire(false);
        items.Add(mailBoxItem);
        return SaveToPrefs(items);
    }

    public static bool RemoveByMailboxItem(MailboxItem toRemove)
    {
        // Count runs an expiring read first, so the list searched below holds no expired items.
        if (Count() == 0)
        {
            return false;
        }

        var items = GetItemsAndExpire(false);

        foreach (var item in items)
        {
            if (item.id == toRemove.id)
            {
                Debug.Log("Removing:" + item);
                items.Remove(item);
                // Leaving the loop right after Remove stops enumeration over a changed list, which
                // List<T> does not allow; only the first matching id is removed.
                break;
            }
        }

        // The list is saved even when no id matched, and the result reports the save, not whether
        // anything was removed.
        return SaveToPrefs(items);
    }

    public static bool RemoveByGiftResponse(GiftResponse gift)
    {
        if (!Contains(gift))
        {
            return false;
        }

        var items = GetItemsAndExpire(false);

        foreach (var item in items)
        {
            if (item.id == gift.id)
            {
                Debug.Log("Removing:" + item);
                items.Remove(item);
                break;
            }
        }

        return SaveToPrefs(items);
    }

    static bool SaveToPrefs(List<MailboxItem> items)
    {
        if (items == null)
        {
            Debug.LogWarning("GIFTS ARE NULL");
            return false;
        }

        // A list count is never negative, so in practice only the upper bound of 30 can reject a
        // save.
        if (items.Count < 0 || items.Count > capacity)
        {
            Debug.LogWarning("GIFTS WRONG SIZE: " + items.Count);
            return false;
        }

        // An empty list serializes to an empty string, the same value CleanAll writes.
        var s = Serialize(items);
        Debug.Log("PlayerPrefs.SetString:" + s);
        Prefs.SetString(PrefsKind.mailbox_prefs, s);
        Prefs.Save();
        return true;
    }

}
