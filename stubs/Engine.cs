// Stand-in for the Unity engine's player loop, physics and Resources: `Engine` is not Unity API; the
// example and the tests call Engine.Frame to run one frame and Engine.Clear to unload the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
	class Timer { public float at; public int frame; public MonoBehaviour owner; public Action run; }

	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
	internal static List<(float at, GameObject go)> destroys = new List<(float, GameObject)>();
	static List<Timer> timers = new List<Timer>();
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
	internal static float time;
	static int frame;

	static bool Due(float at) => at <= time + 1e-4f;

	// Runs `run` once `seconds` of frame time have passed, in a later frame, unless `owner` is destroyed.
	internal static void After(MonoBehaviour owner, float seconds, Action run) =>
		timers.Add(new Timer { at = time + seconds, frame = frame, owner = owner, run = run });

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		time += deltaTime;
		frame++;
		foreach (MonoBehaviour m in starts.ToArray())
			if (m.destroyed) starts.Remove(m);
			else if (m.gameObject.activeInHierarchy && m.enabled)
			{
				starts.Remove(m);
				m.started = true;
				m.Call("Start");
			}
		foreach (GameObject g in objects.ToArray())
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
				if (m.started && m.enabled && g.activeInHierarchy) m.Call("Update");

		Collider[] all = Physics.All().ToArray();
		// Any two active colliders within 1 unit of each other touch, as spheres of radius 0.5;
		// Unity uses the real collider shapes and sends trigger messages only when a trigger
		// collider and a Rigidbody are involved.
		var now = new HashSet<(Collider, Collider)>(from a in all from b in all
			where a != b && Vector3.Distance(a.transform.position, b.transform.position) <= 1 select (a, b));
		foreach (var p in now.Except(touching)) p.Item1.gameObject.SendMessage("OnTriggerEnter", p.Item2);
		foreach (var p in touching.Except(now))
			if (!p.Item1.destroyed && !p.Item2.destroyed) p.Item1.gameObject.SendMessage("OnTriggerExit", p.Item2);
		touching = now;

		foreach (Timer t in timers.Where(t => Due(t.at) && t.frame < frame).OrderBy(t => t.at).ToArray())
		{
			timers.Remove(t);
			if (!t.owner.destroyed) t.run();
		}
		foreach (var d in destroys.ToArray())
			if (Due(d.at))
			{
				destroys.Remove(d);
				Remove(d.go);
			}
	}

	static void Remove(GameObject g)
	{
		if (g.destroyed) return;
		foreach (GameObject x in g.Tree().ToArray())
		{
			foreach (MonoBehaviour m in x.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray()) m.Call("OnDestroy");
			foreach (Component c in x.components) c.destroyed = true;
			x.destroyed = true;
			objects.Remove(x);
		}
		g.transform.SetParent(null, false);
	}

	public static void Clear()
	{
		objects.Clear();
		starts.Clear();
		destroys.Clear();
		timers.Clear();
		touching.Clear();
		time = 0;
		frame = 0;
	}
}

// Each collider is a sphere of radius 0.5 at its transform's position.
public static class Physics
{
	internal static IEnumerable<Collider> All() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>());

	public static Collider[] OverlapSphere(Vector3 position, float radius) =>
		All().Where(c => Vector3.Distance(c.transform.position, position) <= radius + 0.5f).ToArray();

	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
	{
		Vector3 d = direction * (1 / direction.magnitude);
		// Takes the first collider along the ray in list order, not the nearest one that Unity's
		// Raycast reports.
		hitInfo = new RaycastHit { collider = All().FirstOrDefault(c =>
		{
			float t = Vector3.Dot(c.transform.position - origin, d);
			return t >= 0 && t <= maxDistance + 0.5f && Vector3.Distance(origin + d * t, c.transform.position) <= 0.5f;
		}) };
		return hitInfo.collider != null;
	}
}

// A prefab file: one GameObject a line, two spaces of indent per level, `name: Component ...`;
// `Button(method)` is a Button whose onClick sends `method` to its object.
public static class Resources
{
	/// <summary>
	/// Reads a text .prefab file from a Resources folder beside the binary; Unity loads built
	/// assets instead.
	/// </summary>
	public static Object Load(string path)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
		return File.Exists(file) ? new Prefab { name = path, lines = File.ReadAllLines(file) } : null;
	}
}

class Prefab : Object
{
	internal string[] lines;

	internal GameObject Build(Vector3 position, Quaternion rotation)
	{
		List<GameObject> open = new List<GameObject>();
		foreach (string line in lines.Where(l => l.Trim() != ""))
		{
			int depth = (line.Length - line.TrimStart().Length) / 2;
			string[] parts = line.Trim().Split(':');
			GameObject go = new GameObject(parts[0]);
			if (depth == 0) go.SetActive(false);
			else go.transform.SetParent(open[depth - 1].transform, false);
			open.RemoveRange(depth, open.Count - depth);
			open.Add(go);
			foreach (string c in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
				if (c.StartsWith("Button("))
					go.AddComponent<UI.Button>().onClick.AddListener(() => go.SendMessage(c.Substring(7, c.Length - 8)));
				else
					go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
						.First(t => t.Name == c && typeof(Component).IsAssignableFrom(t)));
		}
		open[0].transform.position = position;
		open[0].transform.rotation = rotation;
		open[0].SetActive(true);
		return open[0];
	}
}
