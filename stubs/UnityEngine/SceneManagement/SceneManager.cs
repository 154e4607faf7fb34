// Stand-in for UnityEngine.SceneManagement: no scene files exist, so the scene named X is a root
// GameObject named X carrying the component class named X, its serialized references blank-filled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Additive = 1
	}

	public struct Scene
	{
		readonly GameObject root;

		internal Scene(GameObject root) {
			this.root = root;
		}

		public bool isLoaded { get { return root != null; } }

		public GameObject[] GetRootGameObjects() {
			return isLoaded ? new GameObject[] { root } : new GameObject[0];
		}
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		public static void LoadScene(string sceneName) {
			Load(sceneName);
		}

		// Loaded at the start of the next frame, beside the scenes already loaded (the game loads only additively).
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			AsyncOperation operation = new AsyncOperation();
			Player.AddPoll(() => {
				Load(sceneName);
				operation.Finish();
				return true;
			});
			return operation;
		}

		// The scene's root is destroyed at the start of the next frame.
		public static AsyncOperation UnloadSceneAsync(string sceneName) {
			AsyncOperation operation = new AsyncOperation();
			Player.AddPoll(() => {
				GameObject root;
				if (loaded.TryGetValue(sceneName, out root)) {
					loaded.Remove(sceneName);
					if (root != null)
						Player.DestroyNow(root);
				}
				operation.Finish();
				return true;
			});
			return operation;
		}

		public static Scene GetSceneByName(string name) {
			GameObject root;
			loaded.TryGetValue(name, out root);
			return new Scene(root);
		}

		internal static void Forget() {
			loaded.Clear();
		}

		static void Load(string sceneName) {
			Type type = FindComponentType(sceneName);
			if (type == null) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no component class named " + sceneName + ".");
				return;
			}
			GameObject root = new GameObject(sceneName);
			root.SetActiveSilently(false);
			Component component = root.AttachNew(type);
			BlankFiller.FillComponent(component, new List<Type>(), 0);
			loaded[sceneName] = root;
			root.SetActiveSilently(true);
			Player.RefreshTree(root);
		}

		static Type FindComponentType(string name) {
			Type found;
			if (typeCache.TryGetValue(name, out found))
				return found;
			try {
				// The game's assembly is referenced by the host but not loaded until one of its types is used.
				Assembly.Load(new AssemblyName("Assembly-CSharp"));
			}
			catch (Exception) {
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters) {
						typeCache[name] = t;
						return t;
					}
				}
			}
			return null;
		}
	}
}
