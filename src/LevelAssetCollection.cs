/*
 * Holds the section prefabs, names, floor texture and turn-spacing counts for one level type.
 * LevelAssets.LoadLevelAssets reads it from a prefab loaded by name.
 */
using UnityEngine;

public class LevelAssetCollection : MonoBehaviour 
{

	public GameObject startingSection;
	public GameObject exitSection;
	public GameObject[] straightSections;
	public GameObject[] turnSections;
	public string[] straightSectionNames;
	public string[] turnSectionNames;
	public GameObject sectionContainer;
	public GameObject wallPlacer;
	public Texture2D floorTexture;
	
	public int minSectionsBeforeTurn;
	public int maxSectionsBeforeTurn;
	
	public int levelSectionMin;

	public LevelAssets.LevelType levelType;
}
