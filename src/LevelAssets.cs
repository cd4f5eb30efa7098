/*
 * Loads and releases level data kept under Resources.
 */
using UnityEngine;

public class LevelAssets : MonoBehaviour 
{
	private ThingMover thingMover;

    static string[] assetCollectionNames = new string[]{
        "BedroomBundle",
        "FallBundle",
        "YardBundle",
        "GarageBundle",
        "StairsBundle"};

	public static LevelAssetCollection LoadLevelAssets(LevelType levelType)
	{
        // The resource name is built from the enum name, so Bedroom loads "BedroomLevelAssets". A
        // failed load is logged and returns null, so callers must check the result.
        string levelName = levelType.ToString() + "LevelAssets";
        LevelAssetCollection levelAssets = null;

        GameObject prefab = Resources.Load(levelName) as GameObject;
        if (prefab != null)
        {
            levelAssets = prefab.GetComponent<LevelAssetCollection>();
        }
        else
        {
            Debug.Log ("Failed to load " + levelName);
        }
		return levelAssets;
	}

	// Force unloads when load is not needed again.
	public static void UnloadLevelAssets()
	{
		// This frees only assets that nothing references, so a collection still held elsewhere
		// stays loaded.
		Resources.UnloadUnusedAssets();
	}
	
	public enum LevelType
	{
		Bedroom,
		Fall,
		Yard,
		Garage,
		Stairs,
	}
}
