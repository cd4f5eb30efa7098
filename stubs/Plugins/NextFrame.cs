// Part of the plug-in stand-ins: the plug-ins answer their callers on a later frame; this raises the queued answers
// from a hidden object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

class NextFrame : MonoBehaviour
{
	static NextFrame instance;
	readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

	public static void Later(Action callback)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<NextFrame>();
		}
		instance.pending.Add(new KeyValuePair<int, Action>(Time.frameCount, callback));
	}

	void Update()
	{
		int frame = Time.frameCount;
		List<KeyValuePair<int, Action>> due = pending.FindAll(call => call.Key < frame);
		pending.RemoveAll(call => call.Key < frame);
		foreach (KeyValuePair<int, Action> call in due)
		{
			call.Value();
		}
	}
}
