// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and the namespaces that the game
// names but does not call (UnityEngine.Advertisements). Scenes are not engine files here: the host
// registers a builder for each name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pending;

		public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

		/// <summary>Done at the end of the frame, as in Unity: the old scene's objects go, the new one is built.</summary>
		public static void LoadScene(string sceneName)
		{
			Debug.Log("LoadScene " + sceneName);
			pending = sceneName;
		}

		internal static void LoadPending()
		{
			if (pending == null)
			{
				return;
			}
			string sceneName = pending;
			Engine.Reset();
			scenes[sceneName]();
			Engine.FlushAwake();
		}
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement { }
}
