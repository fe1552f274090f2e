// Stands in for UnityEngine.Time: game time advanced by EngineLoop.Step in fixed steps, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, sinceLevelLoad, unscaled;

		public static float time => (float)now;
		public static float timeSinceLevelLoad => (float)sinceLevelLoad;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			now += deltaTime;
			sinceLevelLoad += deltaTime;
			unscaled += step;
		}

		internal static void Reset()
		{
			now = sinceLevelLoad = unscaled = 0;
			deltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
