// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the
// game's scripts call, doing the work plainly. Nothing is drawn and no sound is heard. Host, at the
// end, plays the engine's own part: the live objects, the frame loop, physics, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Copies a prefab object with its scripts into the live scene.</summary>
		public static Object Instantiate(Object original)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject copy = new GameObject(source.name);
			copy.transform.position = source.transform.position;
			foreach (Component part in source.components.Skip(1))
			{
				Component clone = (Component)part.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return component != null ? (Object)copy.transform : copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		/// <summary>A new object is live in the scene, with a Transform and the given components.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			foreach (Type type in components)
				AddComponent(type);
			Host.objects.Add(this);
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Transform transform { get { return (Transform)components[0]; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		/// <summary>Calls the method of that name, public or private, on every script of the object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				script.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine to its first yield at once; Host resumes it in later frames.</summary>
		public void StartCoroutine(IEnumerator routine) { Host.StartRoutine(routine); }
		public void StopCoroutine(IEnumerator routine) { Host.StopRoutine(routine); }

		internal void Call(string methodName, object value = null)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public sealed class Transform : Component
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Turns the position by angle degrees about an axis through point.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Vector3 k = Vector3.Normalize(axis), v = position - point;
			double radians = angle * Math.PI / 180.0;
			float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
			float dot = k.x * v.x + k.y * v.y + k.z * v.z;
			position = point + v * cos + cross * sin + k * (dot * (1f - cos));
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v * (1f / m) : zero; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		/// <summary>Approximate, as Unity's: closer than about 1e-5.</summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }

		/// <summary>
		/// Turns the direction of from toward to by t of the angle between them, and interpolates
		/// the length linearly; t is clamped to [0, 1].
		/// </summary>
		public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float lengthFrom = from.magnitude, lengthTo = to.magnitude;
			if (lengthFrom == 0f || lengthTo == 0f)
				return from + (to - from) * t;
			Vector3 a = from * (1f / lengthFrom), b = to * (1f / lengthTo);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z;
			Vector3 ortho = b - a * dot;
			double sinAngle = ortho.magnitude, angle = Math.Atan2(sinAngle, dot) * t, length = lengthFrom + (lengthTo - lengthFrom) * t;
			return a * (float)(Math.Cos(angle) * length) + ortho * (float)(sinAngle > 0 ? Math.Sin(angle) / sinAngle * length : 0);
		}
	}

	/// <summary>Holds its Euler angles only; nothing here turns by it.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public sealed class Camera : Behaviour
	{
		public Color backgroundColor;
		public float fieldOfView = 60f;
		/// <summary>The first live camera.</summary>
		public static Camera main { get { return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>A force over one fixed step of 0.02 s, on a mass of 1.</summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * 0.02f; }
	}

	public sealed class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public sealed class Collision
	{
		internal Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return frameCount * deltaTime; } }
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
	}

	public enum KeyCode { Space, UpArrow, DownArrow }

	/// <summary>The host sets the fields for the next frame; they are cleared after it.</summary>
	public static class Input
	{
		public static bool touch;
		public static readonly List<KeyCode> keys = new List<KeyCode>();
		public static readonly List<string> buttons = new List<string>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetMouseButtonDown(int button) { return button == 0 && touch; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
		public static float GetAxis(string axisName) { float value; return axes.TryGetValue(axisName, out value) ? value : 0f; }
		public static bool anyKeyDown { get { return touch || keys.Count > 0 || buttons.Count > 0; } }
		internal static void Clear() { touch = false; keys.Clear(); buttons.Clear(); axes.Clear(); }
	}

	public static class Application
	{
		/// <summary>Loads at the end of the frame, in place of the live objects.</summary>
		public static void LoadLevel(string name) { Host.loads.Add(Tuple.Create(name, false)); }
		/// <summary>Loads at the end of the frame, beside the live objects.</summary>
		public static void LoadLevelAdditiveAsync(string name) { Host.loads.Add(Tuple.Create(name, true)); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		/// <summary>No renderer: at the frame's end, as Unity, writes a blank 1x1 PNG under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename) { Host.captures.Add(filename); }

		/// <summary>PERSISTENT_DATA_PATH, else a folder under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	/// <summary>Kept in a file under persistentDataPath, one key=value a line.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string[] pair in File.ReadAllLines(FilePath).Select(line => line.Split('=')))
							values[pair[0]] = int.Parse(pair[1]);
				}
				return values;
			}
		}

		public static int GetInt(string key) { int value; return Values.TryGetValue(key, out value) ? value : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value)); }
		internal static void Forget() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();
		/// <summary>max is exclusive.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>Anywhere between the two bounds, in either order.</summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class SystemInfo
	{
		/// <summary>DEVICE_MODEL, else "PC".</summary>
		public static string deviceModel { get { return Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "PC"; } }
	}

	/// <summary>
	/// The engine's own part, which no script calls: the host registers scenes, loads one and runs
	/// frames. Each frame: Start for scripts not yet started, Update, the physics step, coroutines,
	/// LateUpdate, screenshots; then input is cleared and the scene loads asked for are made.
	/// </summary>
	public static class Host
	{
		private sealed class Routine
		{
			public IEnumerator routine;
			public int frame;
			public float resumeAt;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Tuple<string, bool>> loads = new List<Tuple<string, bool>>();
		internal static readonly List<string> captures = new List<string>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly HashSet<Tuple<GameObject, GameObject>> contacts = new HashSet<Tuple<GameObject, GameObject>>();

		public static IEnumerable<GameObject> Objects { get { return objects; } }
		public static GameObject Find(string name) { return objects.FirstOrDefault(o => o.name == name); }
		public static void Register(string scene, Action build) { scenes[scene] = build; }

		/// <summary>An object outside the scene, for Instantiate to copy.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject prefab = new GameObject(name, components);
			objects.Remove(prefab);
			return prefab;
		}

		/// <summary>Builds the scene; unless additive, the live objects and their coroutines go first.</summary>
		public static void Load(string scene, bool additive = false)
		{
			if (!additive)
			{
				objects.Clear();
				routines.Clear();
				contacts.Clear();
			}
			scenes[scene]();
		}

		/// <summary>A fresh start, as a new run of the program: statics of the stand-ins too.</summary>
		public static void Reset()
		{
			objects.Clear();
			loads.Clear();
			captures.Clear();
			routines.Clear();
			contacts.Clear();
			Input.Clear();
			Time.frameCount = 0;
			PlayerPrefs.Forget();
			AGSClient.Reset();
			ChartboostSDK.Chartboost.Reset();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Each(script => { if (!script.started) { script.started = true; script.Call("Start"); } });
			Each(script => script.Call("Update"));
			Physics();
			foreach (Routine routine in routines.ToArray())
				if (routines.Contains(routine) && Time.frameCount > routine.frame && Time.time >= routine.resumeAt - 1e-4f)
					Advance(routine);
			Each(script => script.Call("LateUpdate"));
			foreach (string capture in captures)
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, capture), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
			captures.Clear();
			Input.Clear();
			Tuple<string, bool>[] asked = loads.ToArray();
			loads.Clear();
			foreach (Tuple<string, bool> load in asked)
				Load(load.Item1, load.Item2);
		}

		private static void Each(Action<MonoBehaviour> call)
		{
			foreach (GameObject o in objects.ToArray())
				foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToArray())
					if (o.activeInHierarchy && script.enabled)
						call(script);
		}

		/// <summary>
		/// Bodies move by velocity, no gravity. Spheres that begin to touch, one of them with a
		/// Rigidbody, get OnCollisionEnter, each naming the other.
		/// </summary>
		private static void Physics()
		{
			GameObject[] live = objects.Where(o => o.activeInHierarchy).ToArray();
			foreach (GameObject o in live.Where(o => o.rigidbody != null))
				o.transform.position += o.rigidbody.velocity * Time.deltaTime;
			GameObject[] spheres = live.Where(o => o.GetComponent<SphereCollider>() != null).ToArray();
			for (int i = 0; i < spheres.Length; i++)
				for (int j = i + 1; j < spheres.Length; j++)
				{
					GameObject a = spheres[i], b = spheres[j];
					Tuple<GameObject, GameObject> pair = Tuple.Create(a, b);
					float reach = a.GetComponent<SphereCollider>().radius + b.GetComponent<SphereCollider>().radius;
					if ((a.rigidbody == null && b.rigidbody == null) || (a.transform.position - b.transform.position).magnitude > reach)
						contacts.Remove(pair);
					else if (contacts.Add(pair))
					{
						a.SendMessage("OnCollisionEnter", new Collision(b));
						b.SendMessage("OnCollisionEnter", new Collision(a));
					}
				}
		}

		internal static void StartRoutine(IEnumerator routine)
		{
			Routine started = new Routine { routine = routine };
			routines.Add(started);
			Advance(started);
		}

		internal static void StopRoutine(IEnumerator routine) { routines.RemoveAll(r => r.routine == routine); }

		/// <summary>Runs to the next yield: null waits a frame, WaitForSeconds that much game time.</summary>
		private static void Advance(Routine routine)
		{
			if (!routine.routine.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
			routine.frame = Time.frameCount;
			routine.resumeAt = Time.time + (wait == null ? 0f : wait.seconds);
		}
	}
}
