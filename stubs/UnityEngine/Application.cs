// Stand-in for UnityEngine.Application, Resources, AsyncOperation and TextAsset: LoadLevel at the end of the frame,
// OpenURL recorded for the host to print, and Resources.Load of what the host registered under the name.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static readonly List<string> openedURLs = new List<string>();

		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			System.Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Engine.Load(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Engine.Load(path) as T;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class AsyncOperation
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
