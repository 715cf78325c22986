// Stand-in for the Unity engine: only the members the game's scripts, its host and its tests call, doing
// plainly what Unity does with them. No rendering, no gravity, no floor, no solid collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null reference is false here. Unity's operator is also false for a destroyed
		/// object, while an object removed by Destroy in this stub still tests true.
		/// </summary>
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

		public static Object Instantiate(Object original) =>
			Instantiate(original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);

		// Clones a GameObject with its components; fields pointing at the original or its components point at the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			var map = new Dictionary<object, object> { [source] = copy, [source.transform] = copy.transform };
			foreach (var c in source.components.Skip(1))
			{
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour m) m.started = false;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (var c in copy.components.Skip(1))
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is object v && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
			foreach (var c in copy.components.Skip(1)) Engine.Send(c, "Awake");
			return copy;
		}

		/// <summary>
		/// Casts to GameObject, so passing a component throws here, where Unity's Destroy removes
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add(((GameObject)obj, Engine.time + t));

		public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).keep = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public Animation animation => GetComponent<Animation>();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public static void print(object message) => Debug.Log(message);

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void LookAt(Transform target)
		{
			var d = target.position - position;
			rotation = Quaternion.Euler((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI),
				(float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public bool isKinematic;
		internal Vector3 force;

		public void AddRelativeForce(float x, float y, float z) => force = force + new Vector3(x, y, z);
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Holds(Vector3 p)
		{
			var d = p - transform.position;
			return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2 && Math.Abs(d.z) <= size.z / 2;
		}
	}

	public class Collision { }

	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Component
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		internal string playing;
		internal float time;
		public WrapMode wrapMode = WrapMode.Once;

		public bool isPlaying => playing != null && (wrapMode == WrapMode.Loop || time < clips[playing].length);

		public bool IsPlaying(string name) => playing == name && isPlaying;

		public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

		public void Stop() => playing = null;

		// A clip already playing goes on without rewinding.
		public void Play(string animation)
		{
			if (!clips.ContainsKey(animation))
			{
				Debug.LogError("Animation: no clip named " + animation);
				return;
			}
			if (playing != animation || !isPlaying) time = 0;
			playing = animation;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public void Normalize() { var m = magnitude; this = m > 1e-5f ? this * (1 / m) : zero; }
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// The angles that Euler takes back to this rotation, each in [0, 360).
		public Vector3 eulerAngles => new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

		static Quaternion Turn(float degrees, float ax, float ay, float az)
		{
			var s = (float)Math.Sin(degrees * Math.PI / 360);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360));
		}

		// Unity's order: around z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	// Only the scale counts: the GUI uses nothing else.
	public struct Matrix4x4
	{
		internal Vector3 scale;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { scale = s };
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Acos(float f) => (float)Math.Acos(f);

		// The shortest turn from current to target, in (-180, 180].
		public static float DeltaAngle(float current, float target)
		{
			var d = ((target - current) % 360 + 360) % 360;
			return d > 180 ? d - 360 : d;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, while Unity's float Range can return
		/// max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public class Texture2D : Object { }

	public class GUIStyle { }

	public static class GUI
	{
		public static Matrix4x4 matrix;

		public static void DrawTexture(Rect position, Texture2D image) => Engine.drawn.Add(image?.name);

		public static void Label(Rect position, string text, GUIStyle style) => Engine.drawn.Add(text);

		// True in the frame of a click inside the rect, the click taken through the inverse of the matrix.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			if (!(Engine.click is Vector2 c)) return false;
			float x = c.x / matrix.scale.x, y = c.y / matrix.scale.y;
			return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			text += Engine.typed;
			if (text.Length > maxLength) text = text.Substring(0, maxLength);
			Engine.drawn.Add(text);
			return text;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static bool GetKey(KeyCode key) => Engine.key == key;
	}

	public static class Screen
	{
		public static int width, height, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 s for every frame, where Unity gives the measured time of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	// Kept in a file in the working folder, a key=value line each.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static string GetString(string key) => Prefs.TryGetValue(key, out var v) ? v : "";
		public static int GetInt(string key) => int.TryParse(GetString(key), out var v) ? v : 0;
		/// <summary>
		/// Each Set rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
	}

	public static class Application
	{
		public static int loadedLevel => Engine.scene;
		public static void LoadLevel(int index) => Engine.pending = index;
		public static void LoadLevel(string name) => Engine.pending = Engine.scenes.FindIndex(s => s.name == name);
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
		public static void Quit() => Engine.quit = true;
	}

	// A real HTTP GET; HttpClient takes http_proxy from the environment.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> download;

		public WWW(string url) { download = http.GetStringAsync(url); }

		internal void Wait() => ((IAsyncResult)download).AsyncWaitHandle.WaitOne();

		public string text
		{
			get
			{
				Wait();
				if (download.IsCompletedSuccessfully) return download.Result;
				Debug.Log("WWW: " + download.Exception?.GetBaseException().Message);
				return "";
			}
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
	}

	// The host's side: the scenes, the frame loop and the input of the next frame.
	public static class Engine
	{
		public static List<(string name, Action build)> scenes = new List<(string name, Action build)>();
		public static int scene, pending = -1;
		public static bool quit;
		public static float time;
		public static Vector2? click;
		public static string typed = "";
		public static KeyCode? key;
		public static readonly List<string> drawn = new List<string>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(GameObject obj, float due)> destroys = new List<(GameObject obj, float due)>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour owner, IEnumerator routine)>();
		static readonly HashSet<(Collider trigger, Collider other)> inside = new HashSet<(Collider trigger, Collider other)>();

		// A template to clone: out of the scene, never found nor updated.
		public static GameObject Prefab(GameObject template)
		{
			objects.Remove(template);
			return template;
		}

		public static void Load(int index)
		{
			objects.RemoveAll(o => !o.keep);
			coroutines.RemoveAll(c => !objects.Contains(c.owner.gameObject));
			inside.Clear();
			scene = index;
			pending = -1;
			scenes[index].build();
		}

		static IEnumerable<T> All<T>() => objects.SelectMany(o => o.components.OfType<T>()).ToList();

		public static void Frame()
		{
			var behaviours = All<MonoBehaviour>();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (var b in behaviours) Send(b, "Update");
			foreach (var (owner, routine) in coroutines.ToList())
			{
				(routine.Current as WWW)?.Wait();
				if (!objects.Contains(owner.gameObject) || !routine.MoveNext()) coroutines.Remove((owner, routine));
			}

			foreach (var body in All<Rigidbody>().Where(r => !r.isKinematic))
			{
				body.velocity = body.velocity + body.transform.rotation * body.force * (Time.deltaTime / body.mass);
				body.force = Vector3.zero;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			var colliders = All<Collider>();
			foreach (var trigger in colliders.Where(c => c.isTrigger))
				foreach (var other in colliders.Where(c => !c.isTrigger && c.gameObject != trigger.gameObject))
				{
					// Unity sends trigger messages only when one of the two objects has a
					// Rigidbody, and it tests the two volumes for overlap. Here any pair counts,
					// and only the other object's position is tested against the trigger box, so a
					// ball reaches a zone only once its centre is inside.
					var now = trigger.Holds(other.transform.position);
					if (now == inside.Contains((trigger, other))) continue;
					if (now) inside.Add((trigger, other)); else inside.Remove((trigger, other));
					var message = now ? "OnTriggerEnter" : "OnTriggerExit";
					foreach (var b in other.gameObject.components) Send(b, message, trigger);
					foreach (var b in trigger.gameObject.components) Send(b, message, other);
				}

			foreach (var a in All<Animation>()) a.time += Time.deltaTime;

			drawn.Clear();
			foreach (var b in All<MonoBehaviour>())
			{
				GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
				Send(b, "OnGUI");
			}

			time += Time.deltaTime;
			foreach (var d in destroys.Where(d => d.due <= time + 1e-4f).ToList())
			{
				destroys.Remove(d);
				objects.Remove(d.obj);
			}
			click = null;
			typed = "";
			key = null;
			Input.touches = new Touch[0];
			if (pending >= 0) Load(pending);
		}

		// Messages are found by name, private or public; an exception is logged and the frame goes on.
		internal static void Send(Component c, string message, params object[] args)
		{
			var m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { m?.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}
	}
}
