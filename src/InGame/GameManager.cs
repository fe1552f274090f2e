/*
 * Holds the coin and diamond balances for the session and keeps the save file and the on-screen
 * amounts in step with them. At Start it reads the stored play times, sends an analytics start
 * event, cancels the pending reminder, loads both balances, credits coins earned while the safe
 * was active offline, and starts a cloud save every 120 seconds. Pausing records the close time,
 * saves to the cloud and schedules a reminder a day later; resuming reloads the stored times and
 * cancels that reminder. Every balance change goes through UpdateCoins or UpdateDiamonds, which
 * save the new total before refreshing the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Misc;
using Misc.Singletons;
using UnityEngine;
using Utility.StringExtentions;

namespace InGame
{
	public class GameManager : PersistentSingleton<GameManager>
	{
		public decimal currentCoins;

		public decimal currentDiamonds;

		private decimal offlineCoins;

		private DateTime _absoluteStartPlayTime;

	    private DateTime _sessionStartPlayTime;

	    private DateTime _gameLastClosedTime;

		/// <summary>
		/// Equal to 24 × 60 × 60, and passed on as the reminder delay.
		/// </summary>
		private int secondsADay = 86400;

		private bool canShowSafeScreen = true;

	    /// <summary>
	    /// Interval of the periodic cloud save in SaveToCloudCoroutine.
	    /// </summary>
	    private float secondsToSave = 120f;

		public bool CansShowSafeScreen
		{
			get
			{
				return this.canShowSafeScreen;
			}
			set
			{
				this.canShowSafeScreen = value;
			}
		}

		private void Start()
		{
	        this._absoluteStartPlayTime = SaveManager.Instance.LoadAbsoluteStartPlayTime();
	        this._gameLastClosedTime = SaveManager.Instance.LoadGameLastClosedTime();
	        _sessionStartPlayTime = DateTime.Now;
	        Debug.Log($"InitializeGameEvent, LastClosedTime: {_gameLastClosedTime}, abosolute start playtime: {_absoluteStartPlayTime}, Session start playtime: {_sessionStartPlayTime}".SetColor(Colors.fuchsia));
	        Save.Monkey lastUnlockedMonkey = Singleton<Monkey.MonkeyManager>.Instance.LastUnlockedMonkey;
			Singleton<UnityAnalyticsManager>.Instance.InitializeGameEvnt(TimeSinceApplicationWasClosed, TotalPlayTime, this.GetMonkeyName(lastUnlockedMonkey.monkeyOrder), lastUnlockedMonkey.amount);
			LocalNotificationsManager.instance.CancelNotification(LocalNotificationsManager.SadMonkeyNotificationID);
			this.currentCoins = PersistentSingleton<SaveManager>.Instance.LoadCoins();
			PersistentSingleton<TextManager>.Instance.UpdateCoinsAmount(this.currentCoins);
			this.currentDiamonds = PersistentSingleton<SaveManager>.Instance.LoadDiamonds();
			PersistentSingleton<TextManager>.Instance.UpdateDiamondsAmount(this.currentDiamonds);
			// Runs after the balances are loaded, because UpdateCoins adds to currentCoins and
			// saves the total.
			this.AddCoinsFromOffline();
			base.StartCoroutine(this.SaveToCloudCoroutine());
		}

		private void AddCoinsFromOffline()
		{
			List<RoomLevel.Room> availableRooms = PersistentSingleton<RoomLevel.RoomsManager>.Instance.availableRooms;
			int secondsTheSafeWasActive = ModifiersControl.instance.GetSecondsTheSafeWasActive();
			// With no recorded safe time no coins are credited; the safe is only re-armed.
			if (secondsTheSafeWasActive <= 0)
			{
				this.ReactivateTheSafe();
				return;
			}
			int secondsHappyMonkeyWasActive = ModifiersControl.instance.GetSecondsHappyMonkeyWasActive();
			int multiplier = 1;
			this.offlineCoins = 0m;
			// One step per offline second: each room adds its CoinsPerSecond, doubled while
			// happy-monkey seconds remain. With 5 safe seconds, 2 happy seconds and one room at 10
			// per second, the steps give 20, 20, 10, 10 and 10, which is 70 coins. The work grows
			// with seconds times rooms.
			for (int i = 0; i < secondsTheSafeWasActive; i++)
			{
				multiplier = ((secondsHappyMonkeyWasActive <= 0) ? 1 : 2);
				foreach (RoomLevel.Room current in availableRooms)
				{
					// CoinsPerSecond * multiplier is computed in the room's own numeric type
					// before the cast to decimal. Any overflow or rounding therefore happens before
					// the sum is accumulated.
					this.offlineCoins += (decimal)(current.CoinsPerSecond * multiplier);
				}
				secondsHappyMonkeyWasActive--;
			}
			// Coins are credited even when the popup is not shown.
			this.UpdateCoins(this.offlineCoins);
			// offlineCoins is kept so that DuplicateOfflineCoins can credit the same amount again.
			if (this.offlineCoins > 0m && this.canShowSafeScreen)
			{
				TheSafePopUp.instance.SetSafeQuantity(this.offlineCoins);
				TheSafePopUp.instance.Enable();
				if (!ModifiersControl.instance.IsTheSafeActive())
				{
					this.ReactivateTheSafe();
				}
			}
		}

		public void UpdateCoinsWhenResumed(float secondsPaused)
		{
			// Same calculation as AddCoinsFromOffline, so a change to one should be made to both.
			List<RoomLevel.Room> availableRooms = PersistentSingleton<RoomLevel.RoomsManager>.Instance.availableRooms;
			int secondsTheSafeWasActive = ModifiersControl.instance.GetSecondsTheSafeWasActive();
			if (secondsTheSafeWasActive <= 0)
			{
				this.ReactivateTheSafe();
				return;
			}
			int secondsHappyMonkeyWasActive = ModifiersControl.instance.GetSecondsHappyMonkeyWasActive();
			int multiplier = 1;
			this.offlineCoins = 0m;
			for (int i = 0; i < secondsTheSafeWasActive; i++)
			{
				multiplier = ((secondsHappyMonkeyWasActive <= 0) ? 1 : 2);
				foreach (RoomLevel.Room current in availableRooms)
				{
					this.offlineCoins += (decimal)(current.CoinsPerSecond * multiplier);
				}
				secondsHappyMonkeyWasActive--;
			}
			this.UpdateCoins(this.offlineCoins);
			if (this.offlineCoins > 0m && this.canShowSafeScreen)
			{
				TheSafePopUp.instance.SetSafeQuantity(this.offlineCoins);
				TheSafePopUp.instance.Enable();
				if (!ModifiersControl.instance.IsTheSafeActive())
				{
					this.ReactivateTheSafe();
				}
			}
		}

		public void ReactivateTheSafe()
		{
			if (ModifiersControl.instance != null && ModifiersControl.instance.HasActivatedTheSafe())
			{
				ModifiersControl.instance.ReactivateTheSafePowerUp();
			}
		}

		public void DuplicateOfflineCoins()
		{
			// Each call adds the stored offline amount once more.
			this.UpdateCoins(this.offlineCoins);
		}

		public void UpdateCoins(decimal amount)
		{
			// Callers must check the balance themselves, because no lower bound is enforced here.
			this.currentCoins += amount;
			PersistentSingleton<SaveManager>.Instance.SaveCoins(this.currentCoins);
			PersistentSingleton<TextManager>.Instance.UpdateCoinsAmount(this.currentCoins);
		}

		public void UpdateDiamonds(decimal amount)
		{
			// Only spending touches the bought-diamonds record, and only while that record is
			// positive. The negative amount is passed on unchanged.
			if (PersistentSingleton<SaveManager>.Instance.LoadBoughtDiamonds() > 0m && amount < 0m)
			{
				PersistentSingleton<SaveManager>.Instance.SaveBoughtDiamonds(amount);
			}
			this.currentDiamonds += amount;
			PersistentSingleton<SaveManager>.Instance.SaveDiamonds(this.currentDiamonds);
			PersistentSingleton<TextManager>.Instance.UpdateDiamondsAmount(this.currentDiamonds);
		}

		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused)
			{
				// Saved at once, so the next launch or resume can measure the time away.
				_gameLastClosedTime = DateTime.Now;
				PersistentSingleton<SaveManager>.Instance.SaveGameLastClosedTime(_gameLastClosedTime);
				// The cloud save and the reminder are skipped when the notifications manager does
				// not exist yet.
				if (LocalNotificationsManager.instance != null)
				{
					this.SaveToCloud();
					LocalNotificationsManager.instance.ScheduleNotification(LocalNotificationsManager.SadMonkeyNotificationID, this.secondsADay);
				}
				Debug.Log($"CloseGameEvent, LastClosedTime: {_gameLastClosedTime}, abosolute start playtime: {_absoluteStartPlayTime}, Session start playtime: {_sessionStartPlayTime}".SetColor(Colors.fuchsia));
				Save.Monkey lastUnlockedMonkey = Singleton<Monkey.MonkeyManager>.Instance.LastUnlockedMonkey;
				Singleton<UnityAnalyticsManager>.Instance.CloseGameEvent(SessionPlayTime, TotalPlayTime, this.GetMonkeyName(lastUnlockedMonkey.monkeyOrder), lastUnlockedMonkey.amount);
			}
			else if (Time.timeSinceLevelLoad > 0f)
			{
				this._absoluteStartPlayTime = SaveManager.Instance.LoadAbsoluteStartPlayTime();
			    // Reloads the close time written at pause, so TimeSinceApplicationWasClosed
			    // measures this absence.
			    this._gameLastClosedTime = SaveManager.Instance.LoadGameLastClosedTime();
			    _sessionStartPlayTime = DateTime.Now;
				Debug.Log($"ResumeGameEvent, LastClosedTime: {_gameLastClosedTime}, abosolute start playtime: {_absoluteStartPlayTime}, Session start playtime: {_sessionStartPlayTime}".SetColor(Colors.fuchsia));
				Save.Monkey lastUnlockedMonkey = Singleton<Monkey.MonkeyManager>.Instance.LastUnlockedMonkey;
				Singleton<UnityAnalyticsManager>.Instance.ResumeGameEvent(TimeSinceApplicationWasClosed, TotalPlayTime, this.GetMonkeyName(lastUnlockedMonkey.monkeyOrder), lastUnlockedMonkey.amount);
				LocalNotificationsManager.instance.CancelNotification(LocalNotificationsManager.SadMonkeyNotificationID);
			}
		}

		protected double TimeSinceApplicationWasClosed {
			// Elapsed seconds against the local clock, so changing the device clock changes the
			// result.
			get { return DateTime.Now.Subtract(_gameLastClosedTime).TotalSeconds; }
		}

		protected double SessionPlayTime {
			get { return DateTime.Now.Subtract(_sessionStartPlayTime).TotalSeconds; }
		}

		protected double TotalPlayTime {
			get { return DateTime.Now.Subtract(_absoluteStartPlayTime).TotalSeconds; }
		}

		protected string GetMonkeyName(int order)
		{
			// Order 3 gives "Monkey[3] " followed by that monkey's name.
			return "Monkey[" + order + "] " + Singleton<Monkey.MonkeyManager>.Instance.GetMonkeyDataByOrder(order).monkeyName;
		}

		private void OnApplicationQuit()
		{
			this.SaveToCloud();
			LocalNotificationsManager.instance.ScheduleNotification(LocalNotificationsManager.SadMonkeyNotificationID, this.secondsADay);
		}

		public void SaveToCloud()
		{
			GameCentersManager.instance.SaveDiamondsBoughtToCloud();
		}

		private IEnumerator SaveToCloudCoroutine()
		{
			// The condition is checked after each wait, so a save runs every 120 seconds while the
			// object stays active.
			while (base.gameObject.activeInHierarchy)
			{
				yield return new WaitForSeconds(this.secondsToSave);
				this.SaveToCloud();
			}
		}
	}
}
