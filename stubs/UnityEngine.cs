// A plain stand-in for the Unity engine: the members that Logo_JS, the example and the tests call, and Engine, a frame
// loop. No renderer or audio: sounds, new and destroyed objects and loaded scenes are console lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine{
	public enum Space{World}
	public class HideInInspector:Attribute{}
	public class WaitForEndOfFrame{}
	public struct Vector2{
		public float x, y;
		public Vector2(float x, float y){this.x = x; this.y = y;}
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
		public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
	}
	public struct Vector3{
		public float x, y, z;
		public Vector3(float x, float y, float z){this.x = x; this.y = y; this.z = z;}
		public static Vector3 right => new(1f, 0f, 0f);
		public static Vector3 up => new(0f, 1f, 0f);
		public static Vector3 one => new(1f, 1f, 1f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
		public override string ToString() => FormattableString.Invariant($"({this.x:F1}, {this.y:F1}, {this.z:F1})");
	}
	public struct Quaternion{public static Quaternion identity => new();}
	public struct Color{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a){this.r = r; this.g = g; this.b = b; this.a = a;}
		public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
	}
	public class Object{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		/// <summary>
		/// The clone is an empty GameObject that only copies the name and takes the given position,
		/// unlike Unity, which copies all components and children.
		/// </summary>
		public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation){
			Transform clone = new GameObject(original.gameObject.name + "(Clone)").transform;
			clone.position = position;
			Console.WriteLine("Instantiated " + clone.gameObject.name + " at " + position);
			return clone;
		}
		public static void Destroy(Object obj, float t) => Engine.timers.Add((obj, Time.time + t));
	}
	public class Component:Object{
		public GameObject gameObject{get; internal set;}
		public Transform transform => this.gameObject.transform;
		public Component GetComponent(Type type) => this.gameObject.GetComponent(type);
	}
	public class GameObject:Object{
		internal readonly List<Component> components = new();
		public Transform transform{get;}
		public bool activeSelf{get; private set;} = true;
		internal bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);
		public GameObject(string name){this.name = name; this.transform = this.AddComponent<Transform>(); Engine.objects.Add(this);}
		public void SetActive(bool value) => this.activeSelf = value;
		public T AddComponent<T>() where T:Component, new(){T c = new T{gameObject = this}; this.components.Add(c); return c;}
		public Component GetComponent(Type type) => this.components.FirstOrDefault(type.IsInstanceOfType);
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}
	public class Transform:Component, IEnumerable{
		readonly List<Transform> children = new();
		Transform parentTransform;
		public Vector3 position, localScale = Vector3.one, localEulerAngles;
		/// <summary>
		/// Setting a new parent does not remove the child from its old parent's list, and null
		/// throws, unlike Unity, which moves the child and accepts null as unparenting.
		/// </summary>
		public Transform parent{get => this.parentTransform; set{this.parentTransform = value; value.children.Add(this);}}
		public Transform root => this.parent == null ? this : this.parent.root;
		public Transform Find(string path) => path.Split('/').Aggregate(this, (t, n) => t?.children.FirstOrDefault(c => c.gameObject.name == n));
		public IEnumerator GetEnumerator() => this.children.GetEnumerator();
		public void Translate(Vector3 translation, Space relativeTo) => this.position = this.position + translation;
	}
	public class MonoBehaviour:Component{
		internal bool started;
		/// <summary>
		/// Whatever the routine yields is ignored and it resumes on the next frame, unlike Unity,
		/// where a yielded WaitForEndOfFrame or nested IEnumerator changes when it resumes.
		/// </summary>
		public void StartCoroutine(IEnumerator routine){if (routine.MoveNext()) Engine.coroutines.Add((this, routine));}
		public static void print(object message) => Console.WriteLine(message);
	}
	public class Camera:Component{
		public static Camera main => Engine.Active.OfType<Camera>().FirstOrDefault();
	}
	public class AudioClip:Object{public AudioClip(string name){this.name = name;}}
	public class AudioSource:Component{
		public float pitch = 1f;
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound " + clip.name);
	}
	public class SpriteRenderer:Component{public Color color;}
	public class TextMesh:Component{public Color color; public string text;}
	public static class Time{public static float time, deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;}
	public static class Application{
		public static string loadedLevelName;
		/// <summary>
		/// Only the name is recorded and printed, unlike Unity, which replaces the current scene's
		/// objects.
		/// </summary>
		public static void LoadLevel(string name){loadedLevelName = name; Console.WriteLine("Loaded scene " + name);}
	}
	public class AsyncOperation{
		internal string scene;
		public float progress;
		public bool isDone;
	}
	// The player loop: Frame(seconds) is one frame of that many real seconds; Reset() empties the world.
	public static class Engine{
		internal static List<GameObject> objects = new();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
		internal static List<AsyncOperation> loads = new();
		internal static List<(Object obj, float due)> timers = new();
		internal static IEnumerable<Component> Active => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);
		public static void Reset(){
			objects.Clear(); coroutines.Clear(); loads.Clear(); timers.Clear();
			Time.time = Time.deltaTime = 0f; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Application.loadedLevelName = null;
		}
		public static void Frame(float seconds){
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (AsyncOperation load in loads.ToList()){
				if (load.progress < 0.9f) load.progress = Math.Min(load.progress + 0.25f, 0.9f);
				else {load.progress = 1f; load.isDone = true; loads.Remove(load); Application.LoadLevel(load.scene);}
			}
			// New coroutines have run to their first yield; an inactive owner stops them.
			var running = coroutines.ToList();
			foreach (MonoBehaviour behaviour in Active.OfType<MonoBehaviour>().ToList()){
				if (!behaviour.started){behaviour.started = true; Call(behaviour, "Start");}
				// Only Start and Update are called, unlike Unity, which also calls Awake,
				// OnEnable, FixedUpdate and LateUpdate.
				Call(behaviour, "Update");
			}
			foreach (var c in running) if (!c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) coroutines.Remove(c);
			foreach (var timer in timers.Where(t => t.due <= Time.time).ToList()){
				timers.Remove(timer);
				timer.obj.destroyed = true;
				// Only the destroyed GameObject itself leaves the list; its children stay
				// findable, unlike Unity, which destroys them with it.
				objects.Remove(timer.obj as GameObject);
				Console.WriteLine("Destroyed " + timer.obj.name);
			}
		}
		static void Call(MonoBehaviour behaviour, string method) => behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
	}
}
namespace UnityEngine.SceneManagement{
	public static class SceneManager{
		public static AsyncOperation LoadSceneAsync(string sceneName){AsyncOperation load = new AsyncOperation{scene = sceneName}; Engine.loads.Add(load); return load;}
	}
}
