// Stand-in for Unity UI (UnityEngine.UI) and UnityEngine.Events: the fields and click events the scripts use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour { public Events.UnityEvent onClick = new Events.UnityEvent(); }
	public class Text : Behaviour { public string text; }
	public class Image : Behaviour { public float fillAmount = 1; }
}
