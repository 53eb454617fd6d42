// Stand-in for the Unity engine: values, assets and the components that hold them. Sounds print their name when they play.
namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
	}

	public struct Rect
	{
		/// <summary>
		/// Unlike Unity's Rect, the arguments are dropped; a Rect holds nothing.
		/// </summary>
		public Rect(float x, float y, float width, float height)
		{
		}
	}

	public class Mesh : Object
	{
	}

	public class Texture2D : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class GUISkin : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture2D mainTexture;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public bool enabled = true;
	}

	public class BoxCollider : Component
	{
	}

	public class GUIText : Component
	{
		public string text;
	}

	public class Camera : Component
	{
		public static Camera mainCamera => (Camera)FindObjectOfType(typeof(Camera));
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop, isPlaying;

		/// <summary>
		/// Prints the clip's name instead of playing it, and isPlaying never turns back to false as
		/// in Unity when the clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			PlayOneShot(clip);
		}

		public void PlayOneShot(AudioClip clip) => System.Console.WriteLine("sound: " + clip.name);
	}
}
