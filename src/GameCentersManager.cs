/*
 * Signs in to the platform's game service and keeps the bought-diamonds file in a cloud save slot
 * under one fixed name. LogInToPlatform caches the player name and raises ConnectionSuccess only
 * when sign-in succeeds. Saving uploads the local file one frame later, if the file exists.
 * Loading restores the file at most once, guarded by the restored-purchases flag.
 */
using System.Collections;
using Misc;
using Misc.Singletons;
using PlayServices;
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
		// The last Awake wins, so a later instance replaces the static reference.
		GameCentersManager.instance = this;
	}

	public void LogInToPlatform()
	{
		// On failure nothing happens, and PlayerName keeps its previous value.
		PlatformSignIn.Authenticate(delegate(bool success)
		{
			if (success)
			{
				this.playerName = PlatformSignIn.PlayerName;
				if (this.ConnectionSuccess != null)
				{
					this.ConnectionSuccess();
				}
			}
		});
	}

	public void SaveDiamondsBoughtToCloud()
	{
		this.SaveToGoogleCloud();
	}

	public void LoadDiamondsBoughtToCloud()
	{
		this.GetDataFromGoogleCloud();
	}

	public bool CheckIfPlayersIsLoggedIn()
	{
		return PlatformSignIn.IsAuthenticated;
	}

	private void GetDataFromGoogleCloud()
	{
		CloudSavedGames.Load(cloudSaveGameName, delegate(byte[] data)
		{
			// Restored once: SaveBoughtDiamondsFile adds the whole bought total again.
			if (data != null && !PersistentSingleton<SaveManager>.Instance.LoadHasRestoredPurchases())
			{
				PersistentSingleton<SaveManager>.Instance.SaveBoughtDiamondsFile(data);
			}
		});
	}

	private void SaveToGoogleCloud()
	{
		base.StartCoroutine(this.SaveGameDataAtEndOfFrame());
	}

	/// <summary>
	/// Waits one rendered frame, then saves the bought-diamonds file to the cloud, if there is one.
	/// </summary>
	private IEnumerator SaveGameDataAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		// Without a local file nothing is uploaded, so the cloud slot keeps its old content.
		if (PersistentSingleton<SaveManager>.Instance.HasDiamondBoughtFile())
		{
			CloudSavedGames.Save(cloudSaveGameName, PersistentSingleton<SaveManager>.Instance.LoadBoughtDiamondsFile(), null);
		}
	}

	private void GetDataFromICloud()
	{
	}

	private void SaveToICloud()
	{
	}

	public delegate void OnConnectionSuccess();
}
