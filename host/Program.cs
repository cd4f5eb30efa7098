// The start: plays Unity's part for the game. It registers the scenes and resources, loads scene 0 and runs a session
// file, one command a line, at 30 frames a second, feeding the stand-in's Input and printing what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		if (args.Length != 1 || !File.Exists(args[0]))
		{
			Console.WriteLine("usage: dotnet run --project host -- SESSION_FILE");
			return 2;
		}
		Boot.Start();
		Console.WriteLine(Status());
		foreach (string line in File.ReadAllLines(args[0]))
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			Run(line);
			Console.WriteLine(Status());
		}
		// Unity writes PlayerPrefs to disk when the application quits.
		PlayerPrefs.Save();
		return 0;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FrameTime);
		}
	}

	public static void Wait(float seconds)
	{
		Frames(Mathf.RoundToInt(seconds / FrameTime));
	}

	// Screen pixels from the top left, as the menus draw, to Unity's input coordinates from the bottom left.
	static Vector3 ScreenPoint(float x, float y)
	{
		return new Vector3(x, Screen.height - y, 0f);
	}

	public static void Run(string line)
	{
		string[] word = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float[] n = Array.ConvertAll(word, w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f);
		switch (word[0])
		{
			case "wait":
				Wait(n[1]);
				break;
			case "click":
				Drag(n[1], n[2], n[1], n[2], 0);
				break;
			case "drag":
				Drag(n[1], n[2], n[3], n[4], 10);
				break;
			case "tap":
				Touches(ScreenPoint(n[1], n[2]), Vector2.zero, 0);
				break;
			case "swipe":
				Vector2 direction = word[1] == "up" ? new Vector2(0f, 1f) : word[1] == "down" ? new Vector2(0f, -1f) : word[1] == "left" ? new Vector2(-1f, 0f) : new Vector2(1f, 0f);
				Touches(ScreenPoint(Screen.width * 0.5f, Screen.height * 0.5f), direction * 75f, 4);
				break;
			case "tilt":
				Input.gyro.attitude = Quaternion.Euler(n[2], n[1], 0f);
				Input.gyro.gravity = Input.gyro.attitude * Vector3.down;
				Frames(1);
				break;
			case "screen":
				foreach (DrawCall draw in Graphics.drawList)
				{
					Console.WriteLine("  " + draw);
				}
				break;
			case "status":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	// The mouse goes down at the first point, moves in steps to the second, and comes up there.
	static void Drag(float x1, float y1, float x2, float y2, int steps)
	{
		Input.mousePosition = ScreenPoint(x1, y1);
		Input.SetMouseButton(0, true);
		Frames(1);
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = Vector3.Lerp(ScreenPoint(x1, y1), ScreenPoint(x2, y2), (float)i / steps);
			Frames(1);
		}
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	// One finger: it begins at the point, moves by step each frame for the given number of frames, and ends.
	static void Touches(Vector2 start, Vector2 step, int moves)
	{
		Input.SetTouches(new Touch(start, TouchPhase.Began));
		Frames(1);
		for (int i = 1; i <= moves; i++)
		{
			Input.SetTouches(new Touch(start + step * i, TouchPhase.Moved));
			Frames(1);
		}
		Input.SetTouches(new Touch(start + step * moves, TouchPhase.Ended));
		Frames(1);
		Input.SetTouches();
	}

	public static string Status()
	{
		MainMenuUI menu = UnityEngine.Object.FindObjectOfType<MainMenuUI>();
		string status = "[scene " + Application.loadedLevel + " | menu " + (menu != null ? menu.uiState.ToString() : "-")
			+ " | pet " + PetSelector.selectedPetType + " | costume " + (PetSelector.petSelector != null ? PetSelector.petSelector.costumeIndex : GameStats.GetCostumeSelection())
			+ " | colour " + (ColorPicker.selectedTexture != null ? ColorPicker.selectedTexture.name : "-")
			+ " | power-up " + PetSelector.selectedPowerUp + " | food " + GameStats.FoodTotal() + " | treats " + GameStats.TreatTotal();
		PlayerController pet = PlayerController.playerController;
		ThingMover mover = RunScene.Mover;
		if (Application.loadedLevel == 1 && pet != null)
		{
			List<PetSelector.PowerUpType> powerUps = ActivePowerUps(pet);
			status += " | level " + ThingMover.currentLevelType + " | distance " + (mover != null ? (int)mover.distanceCovered : 0) + " | pellets " + pet.coinCount
				+ " | meter " + Mathf.RoundToInt(pet.GetMeterPercent() * 100f) + "% | state " + (pet.IsFalling() ? "Falling" : pet.collisionState.ToString())
				+ " | lane " + pet.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + " | power-ups " + (powerUps.Count > 0 ? string.Join(",", powerUps.ConvertAll(type => type.ToString())) : "none")
				+ (pet.dead ? " | dead" : pet.halfDead ? " | tripped" : string.Empty) + (menu != null && menu.uiState == MainMenuUI.UIState.Continue ? " | waiting on continue" : string.Empty);
		}
		return status + "]";
	}

	// The power-ups under way, which the player controller keeps to itself.
	public static List<PetSelector.PowerUpType> ActivePowerUps(PlayerController pet)
	{
		List<PowerUpEffect> effects = (List<PowerUpEffect>)typeof(PlayerController).GetField("powerUps", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pet);
		return effects.ConvertAll(effect => effect.GetPowerUpType);
	}
}
