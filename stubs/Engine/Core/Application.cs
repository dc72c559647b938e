// Stand-in for UnityEngine's Application (scenes and quitting; the rest is in Services) and Time (engine not available here): simulated 30 frames a second.
namespace UnityEngine
{
	public sealed partial class Application
	{
		public static void LoadLevel(string name) => EngineHost.QueueLoad(name, false);
		public static void LoadLevelAdditive(string name) => EngineHost.QueueLoad(name, true);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => EngineHost.QueueLoad(name, true);
		public static void Quit() => EngineHost.QuitRequested = true;
	}

	public static class Time
	{
		internal const int FramesPerSecond = 30;
		internal static double exactTime => (double)EngineHost.FrameCount / FramesPerSecond;
		public static float deltaTime => 1f / FramesPerSecond;
		public static float time => (float)exactTime;
	}
}
