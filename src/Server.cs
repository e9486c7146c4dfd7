using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Posts requests to the lobby server: Base + url + "?uid=" + client uid, the request's JSON as
/// the body. Callbacks run from a coroutine on Integration, so on the main loop.
/// </summary>
public static class Server
{
	/// <summary>
	/// The uid travels in the query, so a request goes out as it is.
	/// </summary>
	public static AbstractRequest WrapRequest (AbstractRequest r)
	{
		return r;
	}

	/// <summary>
	/// onDone runs only on success; a failure is logged.
	/// </summary>
	public static void SendPostRequest (AbstractRequest r, Action<WWWRequest> onDone)
	{
		SendPostRequest (r, onDone, null);
	}

	public static void SendPostRequest (AbstractRequest r, Action<WWWRequest> onSuccess, Action<WWWRequest> onFail)
	{
		Integration.StartCoroutine (Post (r, r.Serialize (), onSuccess, onFail));
	}

	/// <summary>
	/// The body is the wrapper's JSON with the requests' JSON under "requests".
	/// </summary>
	public static void SendPostRequestArray (AbstractRequest wrapper, List<AbstractRequest> requests, Action<WWWRequest> onSuccess, Action<WWWRequest> onFail)
	{
		JsonObject body = JsonObject.Parse (wrapper.Serialize ());
		JSONArray list = new JSONArray ();
		foreach (AbstractRequest r in requests) {
			list.Add (new JSONValue (JsonObject.Parse (r.Serialize ())));
		}
		body.Add ("requests", new JSONValue (list));
		Integration.StartCoroutine (Post (wrapper, body.ToString (), onSuccess, onFail));
	}

	public static string GetUrl (AbstractRequest r)
	{
		return The.setup.LobbyServerAddress + r.url + "?uid=" + Uri.EscapeDataString (Auth.GetClientUid () ?? string.Empty);
	}

	public static IEnumerator Post (AbstractRequest r, string body, Action<WWWRequest> onSuccess, Action<WWWRequest> onFail)
	{
		WWW www = new WWW (GetUrl (r), Encoding.UTF8.GetBytes (body));
		yield return www;
		WWWRequest result = new WWWRequest () { www = www, request = r };
		if (string.IsNullOrEmpty (www.error)) {
			if (onSuccess != null) {
				onSuccess (result);
			}
		} else {
			Debug.LogWarning ("Request " + r.url + " failed: " + www.error + " " + www.ResponseText ());
			if (onFail != null) {
				onFail (result);
			}
		}
	}
}

/// <summary>
/// A finished server call: the answer and the request it answers.
/// </summary>
public class WWWRequest
{
	public WWW www;
	public AbstractRequest request;
}

public static class WWWExtensions
{
	public static string ResponseText (this WWW www)
	{
		return www.text;
	}
}

public static class WWWRequestEncoder
{
	public static T DecodeResponse<T> (WWWRequest r, Func<string, T> decoder)
	{
		return decoder (r.www.ResponseText ());
	}
}
