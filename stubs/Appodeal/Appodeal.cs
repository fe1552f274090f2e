// Stands in for the Appodeal ads SDK: a non-skippable video is loaded (unless switched off) and "plays" at once on show.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded();
		void onNonSkippableVideoFailedToLoad();
		void onNonSkippableVideoShown();
		void onNonSkippableVideoFinished();
		void onNonSkippableVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api
{
	public class Appodeal
	{
		public const int NON_SKIPPABLE_VIDEO = 128;

		private static INonSkippableVideoAdListener listener;
		private static bool loaded = true, skip;

		// Switches for tests: no video loaded (also the host's `network off`), or the viewer skips it.
		public static void SetLoadedForTests(bool isLoaded) { loaded = isLoaded; }
		public static void SetSkipForTests(bool skipped) { skip = skipped; }

		public static void disableLocationPermissionCheck() { }

		public static void initialize(string appKey, int adTypes) { Debug.Log("Appodeal: initialized for ad types " + adTypes); }

		public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { Appodeal.listener = listener; }

		public static void muteVideosIfCallsMuted(bool value) { }

		public static bool isLoaded(int adTypes) => loaded;

		public static bool show(int adTypes)
		{
			if (!loaded) return false;
			Debug.Log(skip ? "Appodeal: video shown and skipped" : "Appodeal: video shown to the end");
			if (listener == null) return true;
			listener.onNonSkippableVideoShown();
			if (!skip) listener.onNonSkippableVideoFinished();
			listener.onNonSkippableVideoClosed(!skip);
			return true;
		}
	}
}
