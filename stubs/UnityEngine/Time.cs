// Stand-in for UnityEngine.Time: a deterministic clock, 1/60 s a frame scaled by timeScale; real time advances 1/60 s a frame regardless.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 60f;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = FrameLength * timeScale;
			time += deltaTime;
			unscaledDeltaTime = FrameLength;
			unscaledTime += FrameLength;
			realtimeSinceStartup += FrameLength;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
