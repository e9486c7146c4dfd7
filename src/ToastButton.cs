/*
 * Keeps the single live toast button in a static field so KakaoPaymentServiceUnity can hand it an
 * image URL through SetUrl. The button starts hidden, downloads the image in a coroutine and shows
 * itself with that texture on success. A bad URL or failed download hides it, and clicks go to the
 * Kakao service when it is active.
 */
using UnityEngine;
using System.Collections;

public class ToastButton : SimpleButton
{
	private static ToastButton instance;
	public UITexture buttonTexture;
	
	private Texture2D mTex;
	
	void Awake ()
	{
		instance = this;
		Disable ();
	}

	void OnDestroy ()
	{
		if (instance == this) {
			instance = null;	
		}
	}
	
	void OnClick ()
	{
		KakaoPaymentServiceUnity service = The.paymentService as KakaoPaymentServiceUnity;
		if (service != null) {
			service.OnToastButtonPressed();
		}
	}
	
	IEnumerator StartDownload (string imagePath)
	{
		if (UIUtils.CorrectUrl (imagePath)) {
			WWW www = new WWW (imagePath);
			yield return www;
	
			if (www.error != null) {
				Debug.Log (www.error);
				Disable ();
				www.Dispose ();
			} else {
				if (mTex != null) {
					Destroy (mTex);
				}
				mTex = www.texture;
				if (mTex != null) {
					SetTexture();
				} else {
					Disable ();
				}
				www.Dispose ();
			}
		} else {
			Debug.Log ("Wrong texture for toast: " + imagePath);
			Disable ();
		}
	}
	
	void SetTexture ()
	{
		NGUITools.SetActive (this.gameObject, true);
		buttonTexture.mainTexture = mTex;
		buttonTexture.MakePixelPerfect ();
	}

	void Disable ()
	{
		NGUITools.SetActive (this.gameObject, false);
	}


	public static void SetUrl (string imagePath)
	{
		if (instance != null) {
			// The button is inactive after Awake and an inactive object cannot run coroutines, so
			// Integration runs the download.
			Integration.StartCoroutine (instance.StartDownload (imagePath));
		}
	}
}
