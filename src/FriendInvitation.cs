/*
 * Records that a friend with the given uid was invited at invitedOn, a long the constructor takes
 * as a parameter named ticks. It round-trips through JSON and leaves out a zero time or a null uid
 * when saving.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class FriendInvitation {
	public long invitedOn;
	public string uid;
	
	public FriendInvitation() {}
	public FriendInvitation(long ticks, string struid) {
		invitedOn = ticks;
		uid = struid;
	}
	#region Serialization
	
	public static FriendInvitation Deserialize (string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static FriendInvitation DeserializeJson (JsonObject source)
	{
		if (source == null) {
			return null;
		}
		var res = new FriendInvitation();
		res.invitedOn = source.GetLong("invitedOn");
		res.uid = source.GetString("uid");
		return res;
	}
	
	public string Serialize ()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson ()
	{
		var t = new JsonObject();
		t.Add("_t", "FriendInvitation");
		if (invitedOn != 0L)
		{
			t.Add("invitedOn", invitedOn);
		}
		if (uid != null)
		{
			t.Add("uid", uid);
		}
		return t;
	}

	#endregion
}
