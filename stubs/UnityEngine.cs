// Stand-in for the Unity 4 engine (UnityEngine.dll): only the members that the game calls.
// Math types do real math; objects, components, meshes and cameras keep their data; nothing is
// rendered. Art that Resources.Load is asked for comes back as a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
		// Rotation about Z, then X, then Y, from angles in degrees.
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360.0;
			double cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
				(float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Object
	{
		public string name = string.Empty;
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) {
				// Unlike Unity, which destroys at the end of the frame and also removes a
				// component passed to it, this stub only takes a GameObject out of Find's list at
				// once and ignores anything else.
				GameObject.all.Remove(go);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		List<Component> components = new List<Component>();
		public int layer;
		public Transform transform;

		public GameObject()
		{
			transform = AddComponent<Transform>();
			all.Add(this);
		}
		public GameObject(string name) : this() { this.name = name; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) {
				if (c is T) {
					return (T)c;
				}
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components) {
				if (c is T) {
					list.Add((T)c);
				}
			}
			foreach (Transform t in transform.children) {
				list.AddRange(t.gameObject.GetComponentsInChildren<T>());
			}
			return list.ToArray();
		}
		public static GameObject Find(string name)
		{
			// Unity's Find skips inactive objects and reads a slash as a path. This stub matches
			// the whole name, and the earliest made object wins.
			return all.Find(g => g.name == name);
		}
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
		public Animation animation { get { return gameObject.GetComponent<Animation>(); } }
	}

	public class Transform : Component
	{
		/// <summary>
		/// These are two separate fields here, unlike Unity, where each follows from the other and
		/// from the parents.
		/// </summary>
		public Vector3 position, localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) {
					_parent.children.Remove(this);
				}
				_parent = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}
		public Transform Find(string name)
		{
			return children.Find(t => t.gameObject.name == name);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	// Engine side: runs the coroutines started with StartCoroutine, one step a frame.
	public class MonoBehaviour : Behaviour
	{
		List<IEnumerator> routines = new List<IEnumerator>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (Step(routine)) {
				routines.Add(routine);
			}
			return new Coroutine();
		}

		// A routine waits while it yields a WWW that is not done; otherwise it moves on a step.
		static bool Step(IEnumerator routine)
		{
			WWW www = routine.Current as WWW;
			if (www != null && !www.isDone) {
				return true;
			}
			// Any yield other than an unfinished WWW moves on after one frame, unlike Unity's
			// waits. A WWW here is done from its constructor, so it never holds a routine.
			return routine.MoveNext();
		}

		public void RunCoroutines()
		{
			foreach (IEnumerator r in routines.ToArray()) {
				if (!Step(r)) {
					routines.Remove(r);
				}
			}
		}
	}

	public class Coroutine { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags;
		public Color backgroundColor;
		public float depth, near, far, orthographicSize, fieldOfView = 60f;
		public int cullingMask = -1;
		public bool orthographic;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public static class Time
	{
		public static int frameCount;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool castShadows, receiveShadows;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Texture : Object
	{
		public int width, height;
	}

	// A blank placeholder: the art files are not shipped.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	// A clip's time runs with the frames (30 a second) from its last start.
	public class AnimationState
	{
		int start;
		public float length = 1f;
		public int layer;
		public float time {
			get { return (Time.frameCount - start) / 30f; }
			set { start = Time.frameCount - (int)(value * 30f); }
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState();
					states[name] = s;
				}
				return s;
			}
		}
		public bool Play(string name)
		{
			playing = name;
			// This always returns true here and makes the state if needed, whereas Unity returns
			// false when the clip cannot be played.
			this[name].time = 0f;
			return true;
		}
		public void Stop(string name)
		{
			if (playing == name) {
				playing = null;
			}
		}
		public bool IsPlaying(string name)
		{
			return playing == name;
		}
	}

	// Files of the project's Resources folder (UNITY_RESOURCES, else ./Resources). A data file
	// comes back as a TextAsset; art comes back blank.
	public static class Resources
	{
		public static string folder = Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? "Resources";

		/// <summary>
		/// Unlike Unity, which gives an asset of its own type, any file found under the three names
		/// comes back as a TextAsset of its bytes, and null is returned otherwise.
		/// </summary>
		public static Object Load(string path)
		{
			foreach (string ext in new string[] { ".bytes", ".txt", "" }) {
				string file = System.IO.Path.Combine(folder, path + ext);
				if (System.IO.File.Exists(file)) {
					TextAsset t = new TextAsset();
					t.name = path;
					t.bytes = System.IO.File.ReadAllBytes(file);
					return t;
				}
			}
			return null;
		}
		public static void UnloadAsset(Object asset) { }
		public static void UnloadUnusedAssets() { }
	}

	public static class Application
	{
		public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
		public static List<string> opened_urls = new List<string>();
		public static void OpenURL(string url)
		{
			opened_urls.Add(url);
		}
	}

	// Stands in for the game's download server: the address's path is read from the folder that
	// GAME_DOWNLOAD_DIR names. It never opens a network connection.
	public class WWW : IDisposable
	{
		public static string folder = Environment.GetEnvironmentVariable("GAME_DOWNLOAD_DIR") ?? "download";
		public string error;
		public byte[] bytes;
		public bool isDone = true;
		public float progress = 1f;

		public WWW(string url)
		{
			string file = System.IO.Path.Combine(folder, new Uri(url).AbsolutePath.TrimStart('/'));
			if (System.IO.File.Exists(file)) {
				bytes = System.IO.File.ReadAllBytes(file);
			} else {
				error = "404 Not Found";
				bytes = new byte[0];
			}
		}
		public void Dispose() { }
		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	// Set by the host (or a test) before each frame.
	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool mouse;
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
	}

	// Records the labels of the frame: the screen, as text.
	public static class GUI
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static List<KeyValuePair<Rect, string>> labels = new List<KeyValuePair<Rect, string>>();
		public static void Label(Rect position, string text)
		{
			labels.Add(new KeyValuePair<Rect, string>(position, text));
		}
	}
}
