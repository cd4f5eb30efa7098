// Scene 0, the menu, and the resources the menu scripts load by name: MenuHandler, MusicManager, GameStatsManager,
// unibillInventory, the costume pieces and their icons.
using System;
using UnityEngine;

public static class MenuScene
{
	/// <summary>
	/// Nine costumes, three for each pet. RegisterResources registers a texture for each one under
	/// its name plus "Icon", so "RabbitPirate" can be loaded as "RabbitPirateIcon".
	/// </summary>
	public static readonly string[] CostumeNames =
	{
		"ChinchillaPilot", "ChinchillaSpace", "ChinchillaFireman", "HamsterGentleman", "HamsterMenace", "HamsterSuper", "RabbitBandito", "RabbitKnight", "RabbitPirate"
	};

	/// <summary>
	/// Two pieces per costume, eighteen in all, listed in the same costume order as CostumeNames.
	/// Each name becomes a prefab that can be loaded by that name, and its look has the same name.
	/// </summary>
	public static readonly string[] CostumePieces =
	{
		"ChinchillaPilotScarf", "ChinchillaPilotGoggles", "ChinchillaSpaceHelmet", "ChinchillaSpaceBack", "ChinchillaFiremanHat", "ChinchillaFiremanExtinguisher",
		"HamsterGentlemanBowtie", "HamsterGentlemanHat", "HamsterMenaceBackpack", "HamsterMenaceHat", "HamsterSuperCape", "HamsterSuperGoggles",
		"RabbitBanditoBandalier", "RabbitBanditoHat", "RabbitKnightShield", "RabbitKnightHelm", "RabbitPirateSword", "RabbitPirateHat"
	};

	public static void Build()
	{
		// The camera is tagged MainCamera, the tag that Unity's Camera.main looks up. It sits one
		// unit up and four units back from the origin.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 1f, -4f);

		GameObject selectorObject = new GameObject("PetSelector");
		PetSelector selector = selectorObject.AddComponent<PetSelector>();
		// The three pets are children of the selector in this order, so index 0 is the hamster, 1
		// the chinchilla and 2 the rabbit. Each pet has its own Selector tag.
		selector.selections = new GameObject[]
		{
			Pet(selectorObject.transform, "Hamster", "SelectorHamster"),
			Pet(selectorObject.transform, "Chinchilla", "SelectorChinchilla"),
			Pet(selectorObject.transform, "Rabbit", "SelectorRabbit")
		};
		ColorPicker picker = Boot.Art(Boot.Child(selectorObject.transform, "ColorPicker").AddComponent<ColorPicker>());
		// Each pet gets four fur textures, numbered 0 to 3 the same way for all three pets.
		picker.hamsterFurs = Boot.Texs("hamster_fur_0", "hamster_fur_1", "hamster_fur_2", "hamster_fur_3");
		picker.chinchillaFurs = Boot.Texs("chinchilla_fur_0", "chinchilla_fur_1", "chinchilla_fur_2", "chinchilla_fur_3");
		picker.rabbitFurs = Boot.Texs("rabbit_fur_0", "rabbit_fur_1", "rabbit_fur_2", "rabbit_fur_3");

		new GameObject("Swapper").AddComponent<Swapper>();
		new GameObject("UniBillManager").AddComponent<UniBillManager>();
		new GameObject("ApplifierImpactManager").AddComponent<ApplifierImpactManager>();
	}

	/// <summary>
	/// Builds the menu version of a pet: an Animator, a mesh child named after the pet, and Head
	/// and Back attachment points. The points use the same local offsets as RunScene.PetForm, which
	/// also adds a Hand point.
	/// </summary>
	static GameObject Pet(Transform parent, string name, string tag)
	{
		GameObject pet = Boot.Child(parent, name);
		pet.tag = tag;
		pet.AddComponent<Animator>();
		Boot.Child(pet.transform, name + "Mesh").AddComponent<SkinnedMeshRenderer>();
		Boot.Child(pet.transform, "Head", 0f, 1f, 0.2f).AddComponent<AttachmentPoint>().equipSlotType = Costume.CostumePiece.EquipSlot.Head;
		Boot.Child(pet.transform, "Back", 0f, 0.7f, -0.3f).AddComponent<AttachmentPoint>().equipSlotType = Costume.CostumePiece.EquipSlot.Back;
		return pet;
	}

	/// <summary>
	/// Each prefab is registered with a builder lambda rather than a finished object. The engine
	/// builds it once as an asset and keeps the builder so that Instantiate can build it again.
	/// Plain resources are registered as finished assets under their load names.
	/// </summary>
	public static void RegisterResources()
	{
		Engine.RegisterPrefab("MenuHandler", () =>
		{
			GameObject go = new GameObject("MenuHandler");
			MainMenuUI menu = go.AddComponent<MainMenuUI>();
			menu.active = true;
			menu.menuOptionTextures = Boot.Texs("option_get_more", "option_free_stuff", "option_upgrades", "option_stats", "option_critter_select", "option_more_games", "option_credits");
			menu.freeStuffTextures = Boot.Texs("free_video_food", "free_video_treat", "free_facebook", "free_twitter");
			menu.upgradeTextures = Boot.Texs("upgrade_meter", "upgrade_continue", "upgrade_shield", "upgrade_slow", "upgrade_dash", "upgrade_magnet");
			menu.powerUpSelectionTextures = Boot.Texs("select_shield", "select_slow", "select_dash", "select_magnet");
			menu.purchaseTextures = Boot.Texs("pack_food_small", "pack_food_medium", "pack_food_large", "pack_treats_small", "pack_treats_medium", "pack_treats_large");
			Boot.Art(menu);
			return go;
		});
		Engine.RegisterPrefab("MusicManager", () =>
		{
			GameObject go = new GameObject("MusicManager");
			go.AddComponent<AudioSource>();
			go.AddComponent<MusicManager>().songs = new AudioClip[] { Boot.Clip("song_menu", 180f), Boot.Clip("song_bedroom", 180f), Boot.Clip("song_yard", 180f) };
			return go;
		});
		Engine.RegisterPrefab("GameStatsManager", () =>
		{
			GameObject go = new GameObject("GameStatsManager");
			go.AddComponent<GameStats>();
			return go;
		});
		// The inventory text is read once here and stored as a TextAsset. It is loaded by the name
		// "unibillInventory", not by its file name.
		Engine.RegisterResource("unibillInventory", new TextAsset(Boot.Data("unibillInventory.txt")));
		foreach (string piece in CostumePieces)
		{
			// The copy keeps each builder tied to its own piece name. The builder still needs that
			// name when Instantiate runs it again after the loop has finished.
			string name = piece;
			Engine.RegisterPrefab(name, () =>
			{
				GameObject go = new GameObject(name);
				Boot.Look(go, name);
				return go;
			});
		}
		foreach (string costume in CostumeNames)
		{
			Engine.RegisterResource(costume + "Icon", Boot.Tex(costume + "Icon"));
		}
	}
}
