// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Advertisements): a plain object tree
// and frame loop that runs the game's scripts without Unity. Engine is the host's entry: its levels and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		// The build settings' list: each level's name with the code that builds its scene.
		public static readonly List<(string name, Action build)> Levels = new List<(string, Action)> ();
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static List<Routine> routines = new List<Routine> ();
		internal static double time;
		internal static int pending = -1;
		static bool building;

		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			for (int i = 0; i < behaviours.Count; i++)
				if (behaviours [i].active && !behaviours [i].started) {
					behaviours [i].started = true;
					behaviours [i].Call ("Start");
				}
			foreach (var b in behaviours.ToArray ())
				if (b.active && b.started)
					b.Call ("Update");
			foreach (bool invokes in new [] { true, false })
				foreach (var r in routines.ToArray ())
					if ((r.invoke != null) == invokes && time >= r.due && routines.Contains (r))
						r.Step ();
			if (pending >= 0)
				Load ();
		}

		static void Load () {
			foreach (var o in objects.ToArray ())
				if (o.transform.parent == null && !o.kept)
					Object.Destroy (o);
			Application.loadedLevel = pending;
			pending = -1;
			building = true;
			Levels [Application.loadedLevel].build ();
			building = false;
			Wake ();
		}

		internal static void Wake () {
			if (!building)
				foreach (var b in behaviours.ToArray ())
					if (b.active && !b.awoken) {
						b.awoken = true;
						b.Call ("Awake");
					}
		}
	}

	// An InvokeRepeating (invoke names its method, and its rate counts from when it was due) or a coroutine, due
	// again at scaled time due.
	class Routine {
		internal MonoBehaviour owner;
		internal IEnumerator steps;
		internal string invoke;
		internal double due;

		internal void Step () {
			if (!owner || !steps.MoveNext ())
				Engine.routines.Remove (this);
			else
				due = (invoke == null ? Engine.time : due) + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
		}
	}

	public class Object {

		public string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		/// <summary>
		/// Destruction takes effect at once: the object reads false and leaves every lookup in this
		/// call, while Unity delays it until after the current Update loop.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj is Transform)
				Debug.LogError ("Destroying the transform component is not allowed.");
			else if (obj is GameObject o) {
				o.transform.parent = null;
				Gone (o);
			} else if (obj is Component c) {
				c.gameObject.components.Remove (c);
				Gone (c);
			}
		}

		static void Gone (Object obj) {
			obj.destroyed = true;
			Engine.behaviours.Remove (obj as MonoBehaviour);
			if (obj is GameObject o) {
				Engine.objects.Remove (o);
				foreach (var c in o.components)
					Gone (c);
				foreach (var t in o.transform.children)
					Gone (t.gameObject);
			}
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var copy = Copy ((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake ();
			return copy;
		}

		static GameObject Copy (GameObject o) {
			var copy = new GameObject (o.name) { tag = o.tag, active = o.active };
			copy.transform.position = o.transform.position;
			copy.transform.localScale = o.transform.localScale;
			foreach (var c in o.components.Skip (1))
				copy.Add ((Component)c.MemberwiseClone ());
			foreach (var t in o.transform.children)
				Copy (t.gameObject).transform.parent = copy.transform;
			return copy;
		}

		public static void DontDestroyOnLoad (Object target) {
			var t = target is GameObject o ? o.transform : ((Component)target).transform;
			while (t.parent != null)
				t = t.parent;
			t.gameObject.kept = true;
		}

		/// <summary>
		/// Only active MonoBehaviours are searched, so a type such as Text gives null here, unlike
		/// Unity, which finds any active object of the type.
		/// </summary>
		public static T FindObjectOfType<T> () where T : Object {
			return Engine.behaviours.OfType<T> ().FirstOrDefault (b => (b as MonoBehaviour).active);
		}
	}

	public sealed class GameObject : Object {

		public string tag = "Untagged";
		internal bool active = true, kept;
		internal List<Component> components = new List<Component> ();
		public Transform transform { get; }

		public GameObject (string name, params Type[] components) {
			this.name = name;
			transform = components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			Add (transform);
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// Deactivating ends the coroutines of the behaviours that it makes inactive.
		public void SetActive (bool value) {
			active = value;
			Engine.routines.RemoveAll (r => r.invoke == null && !r.owner.gameObject.activeInHierarchy);
			Engine.Wake ();
		}

		public T AddComponent<T> () where T : Component, new () {
			var c = new T ();
			Add (c);
			Engine.Wake ();
			return c;
		}

		internal void Add (Component c) {
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour b) {
				b.awoken = b.started = false;
				Engine.behaviours.Add (b);
			}
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () {
			T found = activeInHierarchy ? GetComponent<T> () : default;
			foreach (var t in transform.children)
				if (found == null)
					found = t.gameObject.GetComponentInChildren<T> ();
			return found;
		}

		/// <summary>
		/// A message that no method receives is ignored here, while Unity's SendMessage logs an
		/// error by default.
		/// </summary>
		public void SendMessage (string method, object value) {
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ())
				b.Call (method, value);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return FindGameObjectsWithTag (tag).FirstOrDefault ();
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {

		Vector3 world;
		Transform up;
		internal List<Transform> children = new List<Transform> ();
		public Quaternion rotation, localRotation;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return world; }
			// Only positions pass down to children: a parent's rotation and scale move and scale
			// nothing, unlike Unity.
			set {
				foreach (var c in children)
					c.position += value - world;
				world = value;
			}
		}

		public Transform parent {
			get { return up; }
			set { SetParent (value); }
		}

		public void SetParent (Transform value) {
			up?.children.Remove (this);
			up = value;
			value?.children.Add (this);
		}

		public Transform FindChild (string name) {
			return children.Find (c => c.gameObject.name == name);
		}

		public void SetSiblingIndex (int index) {
			up.children.Remove (this);
			up.children.Insert (index, this);
		}

		public int GetSiblingIndex () {
			return up.children.IndexOf (this);
		}
	}

	public class RectTransform : Transform {
		public Vector3 anchoredPosition;
	}

	public class MonoBehaviour : Component {

		internal bool awoken, started;
		internal bool active => this && gameObject.activeInHierarchy;

		public void InvokeRepeating (string method, float delay, float rate) {
			Run (Repeat (method, delay, rate), method);
		}

		IEnumerator Repeat (string method, float delay, float rate) {
			yield return new WaitForSeconds (delay);
			while (true) {
				Call (method);
				yield return new WaitForSeconds (rate);
			}
		}

		public void CancelInvoke (string method) {
			Engine.routines.RemoveAll (r => r.owner == this && r.invoke == method);
		}

		public void StartCoroutine (IEnumerator routine) {
			Run (routine, null);
		}

		void Run (IEnumerator steps, string invoke) {
			var r = new Routine { owner = this, steps = steps, invoke = invoke, due = Engine.time };
			Engine.routines.Add (r);
			r.Step ();
		}

		// Calls a message such as Start or OnTriggerEnter, private or not; an exception is logged, as Unity does.
		internal void Call (string method, params object[] args) {
			try {
				GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException);
			}
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion ();

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void LogError (object message) {
			Console.WriteLine ("Error: " + message);
		}
	}

	public static class Handheld {
		public static void StartActivityIndicator () {
			Debug.Log ("Loading indicator shows");
		}
	}

	public static class PlayerPrefs {

		static Dictionary<string, string> prefs;
		static string file => Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), Application.productName + ".prefs");

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('\t', 2)).ToDictionary (p => p [0], p => p [1]) : new Dictionary<string, string> ();
				return prefs;
			}
		}

		public static string GetString (string key, string defaultValue) {
			return Prefs.TryGetValue (key, out var value) ? value : defaultValue;
		}

		public static int GetInt (string key, int defaultValue) {
			return Prefs.TryGetValue (key, out var value) ? int.Parse (value) : defaultValue;
		}

		public static void SetString (string key, string value) {
			Prefs [key] = value;
		}

		public static void SetInt (string key, int value) {
			Prefs [key] = value.ToString ();
		}

		public static void DeleteAll () {
			Prefs.Clear ();
		}

		public static void Save () {
			File.WriteAllLines (file, Prefs.Select (p => p.Key + "\t" + p.Value));
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName => Engine.Levels [loadedLevel].name;
		public static string productName => Assembly.GetEntryAssembly ().GetName ().Name;
		public static string version => Assembly.GetEntryAssembly ().GetName ().Version.ToString ();

		public static void LoadLevel (string name) {
			LoadLevel (Engine.Levels.FindIndex (l => l.name == name));
		}

		/// <summary>
		/// An unknown name arrives as -1 and nothing loads, with no error, where Unity logs one.
		/// </summary>
		public static void LoadLevel (int index) {
			Engine.pending = index;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Collision {
		public GameObject gameObject { get; }
		public Transform transform => gameObject.transform;

		public Collision (GameObject other) {
			gameObject = other;
		}
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) {
		}
	}

	public class MeshRenderer : Component {
		public Material material;
	}

	public class AsyncOperation { }
	public class AudioClip : Object { }
	public class Material : Object { }
	public class Sprite : Object { }
	public class Collider : Component { }

	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) { }
	}

	public class TooltipAttribute : Attribute {
		public TooltipAttribute (string tooltip) { }
	}

	public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		float fill = 1;
		public Sprite sprite;
		public Color color;

		public float fillAmount {
			get { return fill; }
			set { fill = Math.Clamp (value, 0, 1); }
		}
	}

	public class Button : Component { }
}

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		/// <summary>
		/// Always ready, and Show reports Finished at once, unlike Unity Ads, which needs a loaded
		/// ad and reports after it closes.
		/// </summary>
		public static bool IsReady (string placementId = null) {
			return true;
		}

		public static void Show (string placementId = null, ShowOptions options = null) {
			Debug.Log ("Unity Ads: " + (placementId ?? "video") + " shows");
			options?.resultCallback (ShowResult.Finished);
		}
	}
}
