// Stand-in for UnityEngine.SceneManagement: SceneManager.LoadScene hands the scene name to the host
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) => EngineHost.onSceneLoad(sceneName);
	}
}
