// Stand-in for Unity's engine: UnityEngine.SceneManagement (scenes are .scene object-tree files in Engine.ScenesFolder).
using System.Linq;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
		/// <summary>As in Unity, DontDestroyOnLoad objects are not in the scene.</summary>
		public GameObject[] GetRootGameObjects () => Engine.roots.Select (t => t.gameObject).Where (g => !g.dontDestroy).ToArray ();
	}

	public static class SceneManager {
		internal static string active = "";
		public static Scene GetActiveScene () => new Scene { name = active };
		/// <summary>At the end of the current frame (at once outside a frame): every root but DontDestroyOnLoad ones goes, the file is built.</summary>
		public static void LoadScene (string sceneName) => Engine.LoadScene (sceneName);
	}
}
