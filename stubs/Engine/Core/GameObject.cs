// Stand-in for UnityEngine's GameObject (engine not available here): a named, tagged node holding components, with activity and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset;
		internal bool keepOnLoad;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineHost.assetMode;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			if (!isAsset) EngineHost.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) EngineHost.ActivityChanged(this);
		}

		internal Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset)
			{
				EngineHost.components.Add(c);
				if (EngineHost.deferDepth == 0 && activeInHierarchy) EngineHost.Wake(c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive) =>
			Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		// this object and all below it, depth first
		internal List<GameObject> Tree()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++) list.InsertRange(i + 1, list[i].transform.children.Select(t => t.gameObject));
			return list;
		}

		public void SendMessage(string methodName) => EngineHost.Deliver(this, methodName, null, false, true);
		public void SendMessage(string methodName, object value) => EngineHost.Deliver(this, methodName, value, true, true);

		public void BroadcastMessage(string methodName)
		{
			bool any = false;
			foreach (var g in Tree()) any |= EngineHost.Deliver(g, methodName, null, false, false);
			if (!any) Debug.LogWarning("BroadcastMessage " + methodName + " has no receiver!");
		}

		static GameObject[] Active(Func<GameObject, bool> match) => EngineHost.AllObjects.Where(g => g.activeInHierarchy && match(g)).ToArray();
		/// <summary>
		/// Matches the whole name only; Unity's Find also treats a name containing '/' as a path
		/// down the hierarchy, which this does not.
		/// </summary>
		public static GameObject Find(string name) => Active(g => g.name == name).FirstOrDefault();
		/// <summary>
		/// Any tag string is accepted here, and one that matches nothing gives null or an empty
		/// array, while Unity throws for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Active(g => g.tag == tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Active(g => g.tag == tag);
	}
}
