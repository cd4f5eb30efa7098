// Test helper: a fresh start of the game as the host starts it (the previous one quit, every static of the game and
// the plug-ins back to its first value, its own PlayerPrefs file), commands as in a session file, and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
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
			if (PrefsPath != null)
			{
				File.Delete(PrefsPath);
			}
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
		Program.Wait(seconds);
	}

	public static readonly Vector2 PlayButton = new Vector2(0.5127f, 0.2248f), MenuButton = new Vector2(0.5127f, 0.021f), BackButton = new Vector2(0f, 0.021f);

	public static MainMenuUI Menu
	{
		get { return UnityEngine.Object.FindObjectOfType<MainMenuUI>(); }
	}

	public static List<DrawCall> Drawn(string name)
	{
		return Graphics.drawList.FindAll(draw => draw.name == name);
	}

	public static void Click(Rect rect)
	{
		Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", rect.center.x, rect.center.y));
	}

	public static void Click(string name, int nth = 0)
	{
		Click(Drawn(name)[nth].rect);
	}

	// The menu's lower buttons share one sheet; its source rectangle tells them apart.
	static Predicate<DrawCall> SheetButton(Vector2 sheetButton)
	{
		return draw => draw.name == "lowerButtonSheet" && Mathf.Abs(draw.source.x - sheetButton.x) < 0.01f && Mathf.Abs(draw.source.y - sheetButton.y) < 0.01f;
	}

	public static bool Shows(Vector2 sheetButton)
	{
		return Graphics.drawList.Exists(SheetButton(sheetButton));
	}

	public static void Click(Vector2 sheetButton)
	{
		Click(Graphics.drawList.Find(SheetButton(sheetButton)).rect);
	}

	// The numbers the menu drew with its digit sheet, in drawing order: a digit's cell in the sheet tells which it is.
	public static List<int> Numbers()
	{
		List<int> numbers = new List<int>();
		float lastY = float.NaN, lastX = float.NaN;
		foreach (DrawCall draw in Drawn("upgradeDescriptionTextures"))
		{
			bool small = Mathf.Abs(draw.source.width - 0.03125f) < 0.001f;
			if (!small && Mathf.Abs(draw.source.width - 0.1f) > 0.001f)
			{
				continue;
			}
			int digit = small ? Mathf.RoundToInt(draw.source.x / 0.03125f) : Mathf.RoundToInt((draw.source.x - 0.5f) / 0.1f) + (draw.source.y < 0.1f ? 5 : 0);
			if (draw.rect.y == lastY && draw.rect.x > lastX)
			{
				numbers[numbers.Count - 1] = numbers[numbers.Count - 1] * 10 + digit;
			}
			else
			{
				numbers.Add(digit);
			}
			lastY = draw.rect.y;
			lastX = draw.rect.x;
		}
		return numbers;
	}

	public static PlayerController Pet
	{
		get { return PlayerController.playerController; }
	}

	public static ThingMover Mover
	{
		get { return RunScene.Mover; }
	}

	// From the title straight into a run, as Play does.
	public static void StartRun(bool samePlayer = false)
	{
		Start(samePlayer);
		Seconds(0.1f);
		Click(PlayButton);
		Seconds(0.1f);
	}

	// Runs frame by frame like a player watching the screen: a swipe for each turn marker coming up in the pet's lane,
	// until the condition holds or the time is up. Returns whether the condition came true.
	public static bool Autopilot(float seconds, Func<bool> until = null)
	{
		for (float end = Time.time + seconds; Time.time < end; Program.Frames(1))
		{
			if (until != null && until())
			{
				return true;
			}
			foreach (Section section in Mover.movingSections.ToArray())
			{
				Transform marker = section.turningPoint;
				if (marker != null && marker.gameObject.activeInHierarchy && Pet.enabled && marker.position.z > 0.5f && marker.position.z < 3.5f + Pet.Speed * Time.timeScale * 0.1f && Mathf.Abs(marker.position.x - Pet.transform.position.x) < 1f)
				{
					Run(marker.gameObject.CompareTag("LeftTurn") ? "swipe left" : "swipe right");
				}
			}
		}
		return until == null || until();
	}
}
