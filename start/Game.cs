// The start's scene: registers the scene builder and resources and loads the scene.
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public static class Game
	{
		public const string SceneName = "Main";

		public static void Boot(int seed)
		{
			Engine.Reset();
			Random.InitState(seed);
			Engine.RegisterScene(SceneName, () => { });
			Engine.LoadScene(SceneName);
		}
	}
}
