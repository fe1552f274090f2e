/*
 * Runs the loot box cooldown. The remaining seconds are saved, reduced by the offline seconds on
 * start and on resume, and then counted down one second at a time by a coroutine that marks the
 * box reclaimable at zero. Watching an ad restarts the cooldown at timeForLootBox. Paying 3
 * diamonds opens a box at once and records the time for analytics.
 */
using System;
using System.Collections;
using Misc;
using Misc.Singletons;
using UnityEngine;
using Utility.StringExtentions;

public class LootBoxManager : MonoBehaviour
{
	private void Awake()
	{
		LootBoxManager.instance = this;
		this._lastTimeUsedLootBox = PersistentSingleton<SaveManager>.Instance.LoadLastLootBoxUsedTime();
	}

	private void Start()
	{
		this.remainingTime = PersistentSingleton<SaveManager>.Instance.LoadRemainigTimeForLootBox();
		this.offlineTime = TimeCounterManager.instance.GetSecondsOffline();
		// With 300 seconds left and 500 offline, the box is ready at once and 0 is saved. With
		// exactly 300 offline the result is 0, so the countdown starts and ends immediately.
		if (this.remainingTime - this.offlineTime < 0f)
		{
			this.canReclaimLootBox = true;
			this.remainingTime = 0f;
			PersistentSingleton<SaveManager>.Instance.SaveRemainingTimeForLootBox(this.remainingTime);
			return;
		}
		this.remainingTime -= this.offlineTime;
		PersistentSingleton<SaveManager>.Instance.SaveRemainingTimeForLootBox(this.remainingTime);
		base.StartCoroutine("CountDownTimeCoroutine");
	}

	private IEnumerator CountDownTimeCoroutine()
	{
		while (this.remainingTime > 0f)
		{
			// WaitForSeconds uses scaled time, so the countdown halts while Time.timeScale is 0.
			yield return new WaitForSeconds(1f);
			this.remainingTime -= 1f;
		}
		this.remainingTime = 0f;
		this.canReclaimLootBox = true;
	}

	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			PersistentSingleton<SaveManager>.Instance.SaveRemainingTimeForLootBox(this.remainingTime);
			return;
		}
		// Stopped by name, matching the string start, so only one countdown runs after a resume.
		base.StopCoroutine("CountDownTimeCoroutine");
		if (TimeCounterManager.instance == null)
		{
			return;
		}
		float secondsOffline = TimeCounterManager.instance.GetSecondsOffline();
		if (this.remainingTime - secondsOffline < 0f)
		{
			this.canReclaimLootBox = true;
			this.remainingTime = 0f;
			return;
		}
		this.remainingTime -= secondsOffline;
		base.StartCoroutine("CountDownTimeCoroutine");
	}

	private void OnApplicationQuit()
	{
		PersistentSingleton<SaveManager>.Instance.SaveRemainingTimeForLootBox(this.remainingTime);
	}

	public void ReclaimLootBoxByTime()
	{
		// When the ad cannot be shown, the cooldown is left as it was.
		if (this.adsController.LootBoxAd())
		{
			this.remainingTime = this.timeForLootBox;
			PersistentSingleton<SaveManager>.Instance.SaveRemainingTimeForLootBox(this.remainingTime);
			this.canReclaimLootBox = false;
			PersistentSingleton<EffectController>.Instance.playBuyPowerUp();
			base.StartCoroutine("CountDownTimeCoroutine");
			return;
		}
		InfoPopUp.instance.OpenInfoPopUp("NoConnection");
	}

	public void ReclaimLootBoxWithDiamonds()
	{
		// A balance of 2 diamonds gives -1 and is refused; exactly 3 is allowed and leaves 0.
		if (PersistentSingleton<InGame.GameManager>.Instance.currentDiamonds - 3m < 0m)
		{
			PersistentSingleton<EffectController>.Instance.playProhibedStore();
			return;
		}
		PersistentSingleton<InGame.GameManager>.Instance.UpdateDiamonds(-3m);
		PersistentSingleton<EffectController>.Instance.playBuyPowerUp();
		FlyingMonkeyPopUp.Instance.ShowLootBoxReward();
		// Read before the stored time is updated, so the event gets the seconds since the previous
		// diamond use.
		Singleton<UnityAnalyticsManager>.Instance.UseLootBoxEvent(this.UsedLoodBoxTimeSeparation);
		this._lastTimeUsedLootBox = DateTime.Now;
		PersistentSingleton<SaveManager>.Instance.SaveLastLootBoxUsedTime(_lastTimeUsedLootBox);
		Debug.Log("LastUsedLootBoxTime: " + _lastTimeUsedLootBox + ", Save".SetColor(Colors.fuchsia));
	}

	public double UsedLoodBoxTimeSeparation
	{
		get { return DateTime.Now.Subtract(_lastTimeUsedLootBox).TotalSeconds; }
	}

	public static LootBoxManager instance;

	public AdsController adsController;

	public float timeForLootBox = 600f;

	private bool canReclaimLootBox;

	private float remainingTime;

	private float offlineTime;

	public DateTime _lastTimeUsedLootBox;

	public bool CanReclaimLootBox
	{
		get
		{
			return this.canReclaimLootBox;
		}
		set
		{
			this.canReclaimLootBox = value;
		}
	}

	public float RemainingTime
	{
		get
		{
			return this.remainingTime;
		}
	}
}
