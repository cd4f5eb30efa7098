/*
 * Describes a costume as a fixed-size set of pieces, each a resource instantiated on demand and
 * kept across scene loads, plus an icon texture loaded by name.
 */
using UnityEngine;

public class Costume {
	
	public Costume(string costumeName, int size)
	{
		this.costumeName = costumeName;
		// Slots start empty; the caller must fill each one before IsLoaded or LoadAllPieces reads
		// it.
		costumePieces = new CostumePiece[size];
	}
	
	public CostumePiece[] costumePieces;
	
	string costumeName;
	public Texture2D iconTex;
	
	public class CostumePiece
	{
		public enum EquipSlot
		{
			Head,	
			Back,
			Hand
		}
		public EquipSlot equipSlot;
		public string resourceName;
		public GameObject loadedGameObject;
		public bool loaded = false;
		
		public CostumePiece(EquipSlot equipSlot, string resourceName)
		{
			this.equipSlot = equipSlot;
			this.resourceName = resourceName;
		}
	
		public void LoadCostumePiece()
		{
			GameObject loadedCostume = Resources.Load(resourceName) as GameObject;
			loadedGameObject = GameObject.Instantiate(loadedCostume) as GameObject;
			loaded = loadedGameObject != null;
			
			if (loaded)
			{
				Object.DontDestroyOnLoad(loadedGameObject);
			}
		}
	}
	
	public bool IsLoaded
	{
		get
		{
			if (costumePieces == null)
				return false;
			
			for (int i = 0; i < costumePieces.Length; i++)
			{
				if (!costumePieces[i].loaded)
					return false;
			}
			// Reached with zero pieces too, so an empty costume reports loaded.
			return true;
		}
	}
	
	public void LoadAllPieces()
	{
		for (int i = 0; i < costumePieces.Length; i++)
		{
			costumePieces[i].LoadCostumePiece();
		}
		iconTex = Resources.Load(costumeName + "Icon") as Texture2D;

	}
}
