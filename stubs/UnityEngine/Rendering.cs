// Stand-in for UnityEngine.Renderer, SkinnedMeshRenderer, TrailRenderer, Material, Texture, Texture2D and Camera. Nothing
// is drawn: a renderer keeps its materials (a texture and its offset each) and learns whether the main camera sees
// its object (in front of it and nearer than farClipPlane), sending OnBecameInvisible when it stops seeing it.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		internal bool visible;
		Material[] rendererMaterials;

		public Material[] materials
		{
			get { return rendererMaterials ?? (rendererMaterials = new Material[] { new Material() }); }
			set { rendererMaterials = value; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { materials[0] = value; }
		}

		internal static void UpdateVisibility()
		{
			Camera camera = Camera.main;
			foreach (Renderer renderer in Engine.Active<Renderer>())
			{
				bool seen = false;
				if (camera != null && renderer.enabled)
				{
					float depth = Vector3.Dot(renderer.transform.position - camera.transform.position, camera.transform.forward);
					seen = depth > 0f && depth < camera.farClipPlane;
				}
				if (renderer.visible && !seen)
				{
					foreach (Component c in renderer.gameObject.components.ToArray())
					{
						Engine.SendMessage(c, "OnBecameInvisible");
					}
				}
				renderer.visible = seen;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }

		public Vector2 mainTextureOffset { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }

		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;

		public static Camera main
		{
			get { return Engine.Active<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float tangent = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 direction = new Vector3((position.x / Screen.width * 2f - 1f) * tangent * Screen.width / Screen.height, (position.y / Screen.height * 2f - 1f) * tangent, 1f);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}
}
