/*
 * Wraps the Facebook SDK: it initialises the SDK from the surviving instance, logs in with publish
 * permission, captures the screen into a texture, uploads it as a photo and logs out.
 * ShareScreenShot is the entry point for sharing. When logged out it only starts the login, and a
 * successful login captures a screenshot in PublishCallBack, so a second ShareScreenShot call
 * posts that stored capture. The screenShot field is the state shared by TakeScreenshot and
 * SendScreenShot. While the SDK covers the game, OnHideUnity sets Time.timeScale to 0, and it
 * restores 1 when the game is shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour
{
	private void Start()
	{
		// This is a keep-first singleton. A duplicate destroys itself and leaves FB.Init to the first.
		if (FacebookManager.instance == null)
		{
			FacebookManager.instance = this;
		}
		else if (FacebookManager.instance != this)
		{
			Destroy(base.gameObject);
			return;
		}
		FB.Init(this.SetInit, this.OnHideUnity, null);
	}

	private void InitializeFacebook()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(this.SetInit, this.OnHideUnity, null);
		}
	}

	private void SetInit()
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("FB is logged in");
		}
		else
		{
			Debug.Log("FB is not logged in");
		}
	}

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	public void LogOutFacebook()
	{
		base.StartCoroutine(this.LogOutCoroutine());
	}

	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Stops scaled time only; Update keeps running, but gameplay and WaitForSeconds timers
			// hold while the SDK covers the game.
			Time.timeScale = 0f;
			return;
		}
		Time.timeScale = 1f;
	}

	public void FBLogin()
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("Logueado con facebook");
			return;
		}
		// Publish permission is requested even for a plain login, and its callback then captures a
		// screenshot.
		this.LoginWithPublishPermission();
	}

	private void LoginWithReadPermissions()
	{
		FB.LogInWithReadPermissions(new List<string>
		{
			"user_friends"
		}, this.AuthCallBack);
	}

	private void LoginWithPublishPermission()
	{
		FB.LogInWithPublishPermissions(new List<string>
		{
			"publish_actions"
		}, this.PublishCallBack);
	}

	private void PublishCallBack(IResult result)
	{
		if (result.Error != null)
		{
			Debug.Log(result.Error);
			return;
		}
		if (FB.IsLoggedIn)
		{
			Debug.Log("FB is logged in with publish permission");
			// Started by method name, so renaming TakeScreenshot breaks this without a compile
			// error.
			base.StartCoroutine("TakeScreenshot");
			return;
		}
		Debug.Log("FB is not logged in");
	}

	private void AuthCallBack(IResult result)
	{
		if (result.Error != null)
		{
			Debug.Log(result.Error);
			return;
		}
		if (FB.IsLoggedIn)
		{
			Debug.Log("FB is logged in");
			return;
		}
		Debug.Log("FB is not logged in");
	}

	private IEnumerator LogOutCoroutine()
	{
		FB.LogOut();
		// Polls once per frame until the SDK reports that it is logged out. There is no timeout.
		while (FB.IsLoggedIn)
		{
			MonoBehaviour.print("Logging Out");
			yield return null;
		}
		MonoBehaviour.print("Logout Successful");
	}

	public void ShareScreenShot()
	{
		if (!this.IsLoggedIn())
		{
			this.FBLogin();
			return;
		}
		// Also started by name, so renaming SendScreenShot breaks this silently.
		base.StartCoroutine("SendScreenShot");
	}

	/// <summary>
	/// ReadPixels copies from the currently active render target, so it waits until rendering
	/// finishes. Size is the full screen, in RGB24 with no mipmaps.
	/// </summary>
	public IEnumerator TakeScreenshot()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		this.screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
		this.screenShot.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		this.screenShot.Apply();
	}

	private IEnumerator SendScreenShot()
	{
		// This waits until the frame is fully rendered before encoding and posting the image as
		// multipart form field "image"; with no screenshot yet, one is taken first.
		yield return new WaitForEndOfFrame();
		if (this.screenShot == null)
		{
			// Waits for the nested capture to finish, so screenShot is set before it is encoded.
			yield return base.StartCoroutine(this.TakeScreenshot());
		}
		byte[] screenshot = this.screenShot.EncodeToPNG();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
		// The outcome arrives later, in ScreenShotCallback.
		FB.API("me/photos", HttpMethod.POST, this.ScreenShotCallback, wwwForm);
	}

	private void ScreenShotCallback(IGraphResult result)
	{
		// Any non-empty error text counts as a failure and picks the "UploadFail" popup key.
		if (string.IsNullOrEmpty(result.Error))
		{
			InfoPopUp.instance.OpenInfoPopUp("UploadSuccess");
		}
		else
		{
			InfoPopUp.instance.OpenInfoPopUp("UploadFail");
		}
		Debug.Log("Screen shot taken: " + result.Error);
	}

	public event FacebookManager.OnFinishLoadingName FinishLoadingName;

	public event FacebookManager.OnFinishLoadingPicture FinishLoadingPicture;

	public event FacebookManager.OnFInishLoadingScores FinishLoadingScores;

	public static FacebookManager instance = null;

	private Sprite facebookProfilePicture;

	private string facebookName = "Nadie";

	private Texture2D screenShot;

	public delegate void OnFinishLoadingName();

	public delegate void OnFinishLoadingPicture();

	public delegate void OnFInishLoadingScores(List<object> scoreList);
}
