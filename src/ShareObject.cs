using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A post about the game: the text of "Share" + type with each {name} filled from values, and an
/// image.
/// </summary>
public class ShareObject
{
	public ShareActionTypes type;
	public string message;
	public string imageUrl;
	public int CurrentLevelIndex;
	public int CurrentLevelTotalIndex;

	public ShareObject(ShareActionTypes type, string imagePath, DictionaryFixed<string, string> values)
	{
		this.type = type;
		this.imageUrl = imagePath;
		message = Localization.Get("Share" + type);
		foreach (KeyValuePair<string, string> value in values)
		{
			message = message.Replace("{" + value.Key + "}", value.Value);
		}
	}

	public override string ToString()
	{
		return string.Format("ShareObject({0} level {1}: {2} {3})", type, CurrentLevelTotalIndex, message, imageUrl);
	}
}

public static class ShareFunctions
{
	/// <summary>Folder of the share images, ending with "/".</summary>
	public static string GetImageFolder()
	{
		return Application.persistentDataPath + "/share/";
	}
}
