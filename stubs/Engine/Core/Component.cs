// Stand-in for UnityEngine's Component, Transform, Behaviour and MonoBehaviour (engine not available here): world positions per object, enable state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, dying;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public Component[] GetComponents(Type type) => gameObject.components.Where(type.IsInstanceOfType).ToArray();
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 pos;

		internal Transform() { }

		/// <summary>
		/// Rotation and scale are kept per object here, so changing them leaves children's
		/// positions and rotations as they were, unlike Unity, where children turn and scale with
		/// their parent.
		/// </summary>
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// world position; children move along with it
		public Vector3 position
		{
			get => pos;
			set { var d = value - pos; foreach (var g in gameObject.Tree()) g.transform.pos = g.transform.pos + d; }
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				if (parentTransform == value) return;
				bool was = gameObject.activeInHierarchy;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				if (was != gameObject.activeInHierarchy) EngineHost.ActivityChanged(gameObject);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void Rotate(Vector3 eulerAngles) => rotation = rotation * Quaternion.Euler(eulerAngles);
		public void Translate(Vector3 translation) => position = position + rotation * translation;
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;
		bool isOn;

		public bool enabled { get => isEnabled; set { isEnabled = value; Refresh(); } }

		// sends OnEnable/OnDisable when the script starts or stops being live, enabled and active
		internal void Refresh()
		{
			bool on = awoken && !dying && isEnabled && gameObject.activeInHierarchy;
			if (on == isOn) return;
			isOn = on;
			if (this is MonoBehaviour) EngineHost.Call(this, on ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			EngineHost.coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);

		Coroutine StartCoroutine(string methodName, object value, bool hasArg)
		{
			if (EngineHost.TryCall(this, methodName, value, hasArg, out object result) && result is IEnumerator routine)
				return StartCoroutine(routine);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
	}
}
