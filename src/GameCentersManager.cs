using System.Collections;
using UnityEngine;

public class GameCentersManager : MonoBehaviour
{
	public static GameCentersManager instance;

	private const string cloudSaveGameName = "MonkeyNautsDiamonds";

	private string playerName = "Sam";

	public event GameCentersManager.OnConnectionSuccess ConnectionSuccess;

	public string PlayerName
	{
		get
		{
			return this.playerName;
		}
	}

	private void Awake()
	{
		// Last Awake wins; earlier instances are not destroyed.
		GameCentersManager.instance = this;
	}

	public void LogInToPlatform()
	{
	}

	public void SaveDiamondsBoughtToCloud()
	{
		this.SaveToGoogleCloud();
	}

	public void LoadDiamondsBoughtToCloud()
	{
		this.GetDataFromGoogleCloud();
	}

	/// <summary>
	/// Always false, so callers treat the player as never logged in.
	/// </summary>
	public bool CheckIfPlayersIsLoggedIn()
	{
		return false;
	}

	private void GetDataFromGoogleCloud()
	{
	}

	private void SaveToGoogleCloud()
	{
		base.StartCoroutine(this.MakeScreenshotAndSaveGameData());
	}

	/// <summary>
	/// This waits one rendered frame and then ends without saving anything.
	/// </summary>
	private IEnumerator MakeScreenshotAndSaveGameData()
	{
		yield return new WaitForEndOfFrame();
		yield break;
	}

	private void GetDataFromICloud()
	{
	}

	private void SaveToICloud()
	{
	}

	public delegate void OnConnectionSuccess();
}
