// Test helper: a fresh start of the game as the host starts it (the previous one quit, every static of the game and
// the plug-ins back to its first value, its own PlayerPrefs file), commands as in a session file, and frames.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string PrefsPath;

	// A new prefs file unless a second start of the same player is asked for.
	public static void Start(bool samePlayer = false)
	{
		Engine.Reset();
		if (!samePlayer)
		{
			PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".prefs");
		}
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
		foreach (Assembly assembly in new Assembly[] { typeof(PlayerController).Assembly, typeof(Unibiller).Assembly })
		{
			foreach (Type type in assembly.GetTypes())
			{
				ResetStatics(type);
			}
		}
		Boot.Start();
	}

	static unsafe void ResetStatics(Type type)
	{
		if (type.IsGenericTypeDefinition)
		{
			return;
		}
		foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (!field.IsLiteral && !field.IsInitOnly)
			{
				field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			}
		}
		if (type.TypeInitializer != null)
		{
			((delegate* managed<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	public static void Seconds(float seconds)
	{
		Program.Frames(Mathf.RoundToInt(seconds / Program.FrameTime));
	}
}
