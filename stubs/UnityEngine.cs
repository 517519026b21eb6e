/*
 * Stand-in for the Unity engine (UnityEngine). It is not the engine: only the members that the
 * game's scripts and the play host call, with the engine's behaviour where the game depends on it,
 * and a plain frame loop (Engine.Frame) that a host drives. Nothing is drawn, sound and animation
 * clips only record that they were played, and physics is a velocity that each frame moves a body by.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if (f.magnitude < 0.5f)
				return identity;
			Vector3 r = Vector3.Cross(Vector3.up, f).normalized;
			if (r.magnitude < 0.5f)
				r = Vector3.right;
			Vector3 u = Vector3.Cross(f, r);
			// The rotation whose columns are right, up and forward.
			float trace = r.x + u.y + f.z;
			if (trace > 0)
			{
				float s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 qv = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(qv, v) * 2;
			return v + t * q.w + Vector3.Cross(qv, t);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 p)
		{
			return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		}
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// The maximum is left out for ints and kept for floats, as in the engine.
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.magnitude > 1);
				return v;
			}
		}
	}

	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null and tests false, as in the engine.
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = go.Clone(null, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Links to the original's own objects and components point at the copy's.
			foreach (MonoBehaviour script in map.Values.OfType<MonoBehaviour>())
				for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = f.GetValue(script) as Object;
						if (!ReferenceEquals(value, null) && map.ContainsKey(value))
							f.SetValue(script, map[value]);
					}
			return map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		public static void Destroy(Object obj, float t)
		{
			Engine.destroys.Add(new KeyValuePair<Object, float>(obj, t));
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		/// <summary>
		/// Only components are searched, so a GameObject type gives an empty array, unlike Unity,
		/// which returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
				.Where(c => type.IsInstanceOfType(c)).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Matches the whole name; unlike Unity, a name with slashes is not read as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		public void SetActive(bool value)
		{
			// Only the flag changes; unlike Unity, no OnEnable or OnDisable is sent to the
			// object's scripts.
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// A script added here gets Awake only on the next Engine.Frame, together with Start,
		/// whereas Unity calls Awake inside AddComponent.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }

		public Component[] GetComponentsInChildren(Type type)
		{
			if (!activeInHierarchy)
				return new Component[0];
			return GetComponents(type).Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren(type))).ToArray();
		}

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }

		internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.active = active;
			copy.transform.parent = parent;
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (Component c in components.Where(c => c != transform))
			{
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Clone(copy.transform, map);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
				c.DestroyNow();
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }

		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}

		internal override void DestroyNow()
		{
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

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

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			if ((worldPosition - position).magnitude > 1e-5f)
				rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float wait;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.routine = routine;
			if (Advance(c))
				coroutines.Add(c);
			return c;
		}

		static bool Advance(Coroutine c)
		{
			if (!c.routine.MoveNext())
				return false;
			// Anything yielded other than WaitForSeconds waits one frame, so a yielded Coroutine
			// does not wait for that routine to end, as it would in Unity.
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			c.wait = w != null ? w.seconds : 0;
			return true;
		}

		internal void RunCoroutines(float dt)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				c.wait -= dt;
				if (c.wait <= 0 && !Advance(c))
					coroutines.Remove(c);
			}
		}

		internal void Send(string message)
		{
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null)
				m.Invoke(this, null);
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			copy.coroutines = new List<Coroutine>();
			return copy;
		}

		internal override void DestroyNow()
		{
			if (started && !destroyed)
			{
				Send("OnDisable");
				Send("OnDestroy");
			}
			base.DestroyNow();
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// Returns the first active Camera found, with no check of the MainCamera tag that
			// Unity requires.
			get { return Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault() as Camera; }
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true once set; in Unity it goes false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		/// <summary>
		/// The clip name is ignored and Rewind does nothing; Unity plays the named clip and Rewind
		/// resets its time.
		/// </summary>
		public void Play(string clip) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Rewind() { }
	}

	public struct AnimatorStateInfo
	{
		internal string tag;
		public float normalizedTime;

		/// <summary>
		/// Always 1, where Unity gives the state's length, so normalizedTime grows by dt times
		/// speed.
		/// </summary>
		public float length { get { return 1f; } }

		public bool IsTag(string t) { return tag == t; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		AnimatorStateInfo state;
		public float speed = 1;

		public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return state; }

		// The state is tagged by the first of these bools that is set; its time restarts on a change.
		internal void Step(float dt)
		{
			string tag = new[] { "die", "attack", "walk" }.FirstOrDefault(GetBool);
			if (tag != state.tag)
			{
				state.tag = tag;
				state.normalizedTime = 0;
			}
			else
				state.normalizedTime += dt * speed / state.length;
		}

		internal override Component Copy()
		{
			Animator copy = (Animator)base.Copy();
			copy.bools = new Dictionary<string, bool>(bools);
			return copy;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - explosionPosition;
			float falloff = Math.Max(0, 1 - away.magnitude / explosionRadius);
			velocity += (away.normalized + Vector3.up * upwardsModifier).normalized * (explosionForce * falloff);
		}
	}

	public class Collider : Component
	{
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			// A collider counts when its object's position lies within radius; Unity tests the
			// collider's shape, not the object's position.
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>()
				.Where(c => Vector3.Distance(c.transform.position, position) <= radius).ToArray();
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;

		public bool HitTest(Vector3 screenPosition)
		{
			// Only pixelInset is tested, with none of the offset from the transform's position
			// that Unity adds.
			return pixelInset.Contains(screenPosition);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Vector2 pixelOffset;
		public int fontSize;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 850 by 480, where Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 850; } }
		public static int height { get { return 480; } }
		public static int sleepTimeout;
	}

	public enum KeyCode
	{
		C,
		X,
		Z,
		Escape
	}

	public enum TouchPhase
	{
		Began
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Answers what the host fed for the current frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static List<KeyCode> keysDown = new List<KeyCode>();
		public static List<KeyCode> keysUp = new List<KeyCode>();
		public static Touch[] touches = new Touch[0];

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	// Kept in memory for the process.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		static Dictionary<string, float> floats = new Dictionary<string, float>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return ints.ContainsKey(key) ? ints[key] : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return floats.ContainsKey(key) ? floats[key] : defaultValue; }
		public static void SetFloat(string key, float value) { floats[key] = value; }

		public static void DeleteAll()
		{
			ints.Clear();
			floats.Clear();
		}
	}

	public static class Application
	{
		internal static string pendingLevel;
		public static string loadedLevelName;
		public static bool quitRequested;

		public static bool isLoadingLevel { get { return pendingLevel != null; } }

		// Takes effect at the next frame.
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void Quit() { quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine name, not the per-device identifier that Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	// The scripts show and hide ads through Java classes; here the call is only logged.
	public class AndroidJavaClass
	{
		string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + className + "." + methodName);
		}
	}

	// What a host calls: the levels it builds by name, the objects of the level, and one frame.
	public static class Engine
	{
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

		public static void Frame(float seconds)
		{
			if (Application.pendingLevel != null)
			{
				foreach (GameObject o in objects.ToArray())
					o.DestroyNow();
				destroys.Clear();
				Application.loadedLevelName = Application.pendingLevel;
				Application.pendingLevel = null;
				levels[Application.loadedLevelName]();
			}
			Time.deltaTime = seconds * Time.timeScale;
			MonoBehaviour[] scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour s in scripts.Where(s => !s.started))
				if (Runs(s))
				{
					s.started = true;
					s.Send("Awake");
					s.Send("OnEnable");
					s.Send("Start");
				}
			foreach (string message in new[] { "Update", "OnGUI" })
				foreach (MonoBehaviour s in scripts)
					if (s.started && Runs(s))
						s.Send(message);
			foreach (MonoBehaviour s in scripts.Where(s => !s.destroyed && s.gameObject.activeInHierarchy))
				s.RunCoroutines(Time.deltaTime);
			foreach (Component c in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray())
			{
				if (c is Animator)
					((Animator)c).Step(Time.deltaTime);
				if (c is Rigidbody)
					c.transform.position += ((Rigidbody)c).velocity * Time.deltaTime;
			}
			KeyValuePair<Object, float>[] due = destroys.ToArray();
			destroys.Clear();
			foreach (KeyValuePair<Object, float> d in due)
				if (d.Value - Time.deltaTime <= 0)
					d.Key.DestroyNow();
				else
					destroys.Add(new KeyValuePair<Object, float>(d.Key, d.Value - Time.deltaTime));
		}

		static bool Runs(MonoBehaviour s)
		{
			return !s.destroyed && s.enabled && s.gameObject.activeInHierarchy;
		}
	}
}
