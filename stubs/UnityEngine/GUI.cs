// Stand-in for UnityEngine.GUI, GUIContent, GUIStyle, GUIUtility, Graphics, Event and EventType: nothing is drawn;
// each draw call of the frame is recorded (rectangle, texture name or text, source rectangle), and that list is the
// screen the host prints. OnGUI runs once a frame, as the Repaint event.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct DrawCall
	{
		public Rect rect;
		public string name;
		public Rect source;
		public bool label;
		public Matrix4x4 matrix;

		// The turn GUI.matrix gave the drawing, in degrees.
		public float angle
		{
			get { return Mathf.Repeat(Mathf.Atan2(matrix.m10, matrix.m00) * Mathf.Rad2Deg, 360f); }
		}

		public override string ToString()
		{
			return (label ? "label \"" + name + "\"" : name) + " " + rect + (label ? string.Empty : " source " + source) + (angle != 0f ? " turned " + angle.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
		}
	}

	public static class Graphics
	{
		public static readonly List<DrawCall> drawList = new List<DrawCall>();

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			DrawTexture(screenRect, texture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0);
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			drawList.Add(new DrawCall { rect = screenRect, name = texture == null ? "null" : texture.name, source = sourceRect, matrix = GUI.matrix });
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawTexture(Rect position, Texture image)
		{
			Graphics.DrawTexture(position, image);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Graphics.drawList.Add(new DrawCall { rect = position, name = text, label = true, matrix = matrix });
		}
	}

	public class GUIContent
	{
		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }

		public Vector2 CalcSize(GUIContent content)
		{
			return new Vector2(content.text.Length * fontSize * 0.6f, fontSize * 1.2f);
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 pivot = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public enum EventType
	{
		Repaint = 7
	}

	public class Event
	{
		static readonly Event repaint = new Event();

		public static Event current
		{
			get { return repaint; }
		}

		public EventType type
		{
			get { return EventType.Repaint; }
		}
	}
}
