// What Unity's player does before the first frame: the screen, the scenes, the prefabs and the art the scripts load by
// name, then scene 0. Art is blank placeholder textures named after their role, and sounds are silent clips.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Boot
{
	public static void Start()
	{
		Screen.SetResolution(768, 1024, true);
		UnityEngine.Random.seed = 1;
		Physics.IgnoreLayerCollision(PlayerController.JUMPING_LAYER, Levels.LowObstacles);
		Physics.IgnoreLayerCollision(PlayerController.SLIDING_LAYER, Levels.HighObstacles);
		Engine.RegisterScene(0, MenuScene.Build);
		Engine.RegisterScene(1, RunScene.Build);
		MenuScene.RegisterResources();
		RunScene.RegisterResources();
		Levels.Register();
		Engine.LoadLevel(0);
	}

	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		return new Texture2D(width, height) { name = name };
	}

	public static Texture2D[] Texs(params string[] names)
	{
		return Array.ConvertAll(names, name => Tex(name));
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip(name, length);
	}

	public static string Data(string file)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file));
	}

	// Unity fills a script's fields from the scene; here every texture or clip field still empty gets a blank one named
	// after the field.
	public static T Art<T>(T component) where T : Component
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(component) == null && field.FieldType == typeof(Texture2D))
			{
				field.SetValue(component, Tex(field.Name));
			}
			else if (field.GetValue(component) == null && field.FieldType == typeof(AudioClip))
			{
				field.SetValue(component, Clip(field.Name));
			}
		}
		return component;
	}

	public static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	public static Collider Box(GameObject go, Vector3 size, Vector3 centre, string tag = null, bool trigger = false)
	{
		Collider box = go.AddComponent<Collider>();
		box.size = size;
		box.center = centre;
		box.isTrigger = trigger;
		if (tag != null)
		{
			go.tag = tag;
		}
		return box;
	}

	public static Renderer Look(GameObject go, string texture)
	{
		Renderer renderer = go.AddComponent<Renderer>();
		renderer.material.mainTexture = Tex(texture);
		return renderer;
	}
}
