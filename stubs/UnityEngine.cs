// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and math that the game's
// scripts call, in their plainest working form. No rendering. Engine.cs runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;
	internal bool destroyed;

	// A destroyed object compares equal to null, as in Unity.
	public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : (object)a == b;
	public static bool operator !=(Object a, Object b) => !(a == b);

	/// <summary>
	/// Only a Prefab from Resources.Load can be cloned here; any other object fails the cast, while
	/// Unity's Instantiate copies any object.
	/// </summary>
	public static Object Instantiate(Object original) => ((Prefab)original).Build(new Vector3(), Quaternion.identity);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ((Prefab)original).Build(position, rotation);
	/// <summary>
	/// Only a GameObject can be destroyed here; a component fails the cast, whereas Unity would
	/// remove just that component.
	/// </summary>
	public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((Engine.time + t, (GameObject)obj));
}

public class GameObject : Object
{
	internal List<Component> components = new List<Component>();
	internal bool activeSelf = true;
	public Transform transform;
	/// <summary>
	/// Any string is taken as a tag here; Unity throws for a tag not defined in its tag manager.
	/// </summary>
	public string tag = "Untagged";

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public GameObject gameObject => this;
	internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
	public bool active { get => activeInHierarchy; set => SetActive(value); }

	internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

	public void SetActive(bool value)
	{
		GameObject[] tree = Tree().ToArray();
		bool[] was = tree.Select(g => g.activeInHierarchy).ToArray();
		activeSelf = value;
		for (int i = 0; i < tree.Length; i++)
			if (tree[i].activeInHierarchy != was[i])
				foreach (MonoBehaviour m in tree[i].components.OfType<MonoBehaviour>().ToArray())
					if (!m.awoken) m.Wake();
					else if (m.enabled) m.Call(value ? "OnEnable" : "OnDisable");
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component AddComponent(Type type)
	{
		Component c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		// As Unity's serializer does for a script: null strings and null string[] elements become "".
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.FieldType == typeof(string)) f.SetValue(c, f.GetValue(c) ?? "");
			if (f.GetValue(c) is string[] a) for (int i = 0; i < a.Length; i++) a[i] ??= "";
		}
		if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
		return c;
	}

	public void SendMessage(string methodName, object value = null)
	{
		foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Call(methodName, value);
	}

	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag { get => gameObject.tag; set => gameObject.tag = value; }
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
	/// <summary>
	/// Includes inactive objects, unlike Unity's default, which skips inactive children.
	/// </summary>
	public T[] GetComponentsInChildren<T>() => gameObject.Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken, started;

	internal void Wake()
	{
		awoken = true;
		Call("Awake");
		if (enabled) Call("OnEnable");
		Engine.starts.Add(this);
	}

	// Unity finds its messages by name, public or private.
	internal object Call(string method, params object[] args)
	{
		MethodInfo mi = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return mi?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : args, null);
	}

	public void Invoke(string methodName, float time) => Engine.After(this, time, () => Call(methodName));
	public void StartCoroutine(string methodName) => Step((System.Collections.IEnumerator)Call(methodName));

	void Step(System.Collections.IEnumerator routine)
	{
		if (routine.MoveNext()) Engine.After(this, routine.Current is WaitForSeconds w ? w.seconds : 0, () => Step(routine));
	}
}

public class Transform : Component
{
	internal Transform parent;
	internal List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1, 1, 1);

	public Vector3 position
	{
		// World position only adds parent positions, ignoring parent rotation and scale, unlike
		// Unity.
		get => parent is null ? localPosition : parent.position + localPosition;
		set => localPosition = parent is null ? value : value - parent.position;
	}
	/// <summary>
	/// Not combined with the parent's rotation, so a child's world rotation is its local one,
	/// unlike Unity.
	/// </summary>
	public Quaternion rotation { get => localRotation; set => localRotation = value; }
	public Vector3 forward => rotation * Vector3.forward;
	public int childCount => children.Count;
	public int GetChildCount() => childCount;
	public Transform GetChild(int index) => children[index];
	/// <summary>
	/// Matches direct children by exact name only; Unity's Find also follows a path such as a/b.
	/// </summary>
	public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
	public void Translate(Vector3 translation) => localPosition += rotation * translation;

	public void SetParent(Transform p, bool worldPositionStays = true)
	{
		Vector3 world = position;
		parent?.children.Remove(this);
		parent = p;
		p?.children.Add(this);
		if (worldPositionStays) position = world;
	}
}

public class Camera : Behaviour { }
public class Collider : Component { }
public class Rigidbody : Component { }
public class Mesh : Object { }
public class Material : Object { }
public class MeshFilter : Component { public Mesh sharedMesh; }
public class SkinnedMeshRenderer : Component { public Mesh sharedMesh; public Material material; }
public struct RaycastHit { public Collider collider; }

public class Animator : Behaviour
{
	readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
	public void SetBool(string name, bool value) => bools[name] = value;
	public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
}

public class WaitForSeconds
{
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponentAttribute : Attribute
{
	public RequireComponentAttribute(Type type) { }
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
}

public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}

	// Degrees, applied about z, then x, then y, as Unity does.
	public static Quaternion Euler(Vector3 e)
	{
		float cx = MathF.Cos(e.x * MathF.PI / 360), sx = MathF.Sin(e.x * MathF.PI / 360), cy = MathF.Cos(e.y * MathF.PI / 360);
		float sy = MathF.Sin(e.y * MathF.PI / 360), cz = MathF.Cos(e.z * MathF.PI / 360), sz = MathF.Sin(e.z * MathF.PI / 360);
		return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
	}

	public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
	{
		t = Mathf.Clamp(t, 0, 1);
		Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
		float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
	}
}

public static class Mathf
{
	public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Time
{
	public static float deltaTime;
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
}

public static class PlayerPrefs
{
	static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
	/// <summary>
	/// Values live in memory for this process only; Unity's PlayerPrefs persist between runs.
	/// </summary>
	public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
	public static void SetInt(string key, int value) => ints[key] = value;
}
