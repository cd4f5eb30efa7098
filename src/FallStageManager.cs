/*
 * Manages one fall stage object: creation instantiates the Resources prefab, stores its component
 * statically and raises the main camera's far clip plane to 600; destruction removes it and clears
 * the reference.
 */
using UnityEngine;

public class FallStageManager : MonoBehaviour {
	
	public const float initialFallHeight = 42.0f;
	public static FallStageManager fallStageManager;
	
	public GameObject yardTile;
	public float fallSpeed;
	
	
	public static void CreateFallStageManager()
	{
		Object resource = Resources.Load("FallStageManager");
		GameObject fallStageManagerGo = GameObject.Instantiate (resource) as GameObject;
		fallStageManager = fallStageManagerGo.GetComponent<FallStageManager>();
		
		Camera.main.farClipPlane = 600.0f;
	}

	
	public static void DestroyFallStageManager()
	{
		if (fallStageManager != null)
		{
			GameObject.Destroy(fallStageManager.gameObject);
			fallStageManager = null;
		}
	}
	
		
	void Start () 
	{
		fallStageManager = this;
	}
	
	
	void Update () 
	{
	}

	void InitializeFall()
	{
	}
}
