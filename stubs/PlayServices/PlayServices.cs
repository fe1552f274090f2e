// Stands in for the platform sign-in and its cloud saved games: a local player, saves as files under persistentDataPath/cloud/.
using System;
using System.IO;
using UnityEngine;

namespace PlayServices
{
	public static class PlatformSignIn
	{
		private static string playerName = "Player";

		public static bool IsAuthenticated { get; private set; }

		public static string PlayerName => playerName;

		/// <summary>
		/// Sign-in here never fails and calls back before returning, while a real platform sign-in
		/// can fail and answers later.
		/// </summary>
		public static void Authenticate(Action<bool> onDone)
		{
			IsAuthenticated = true;
			Debug.Log("Signed in as " + playerName);
			onDone?.Invoke(true);
		}

		public static void SignOut() { IsAuthenticated = false; }
	}

	public static class CloudSavedGames
	{
		private static string PathOf(string name) => Path.Combine(Application.persistentDataPath, "cloud", name);

		public static void Save(string name, byte[] data, Action<bool> onDone)
		{
			if (!PlatformSignIn.IsAuthenticated)
			{
				onDone?.Invoke(false);
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
			File.WriteAllBytes(PathOf(name), data);
			onDone?.Invoke(true);
		}

		public static void Load(string name, Action<byte[]> onLoaded)
		{
			bool found = PlatformSignIn.IsAuthenticated && File.Exists(PathOf(name));
			onLoaded?.Invoke(found ? File.ReadAllBytes(PathOf(name)) : null);
		}
	}
}
