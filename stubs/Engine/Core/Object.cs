// Stand-in for UnityEngine's Object and its attributes (engine not available here): Unity's null rules, destroy, instantiate and find.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; } = "";
		public bool IsDestroyed { get; internal set; }

		static bool Alive(Object o) => (object)o != null && !o.IsDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public override bool Equals(object other) => other == null ? !Alive(this) : other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.toDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// The flag is set on a child as well, but a scene load removes that child along with
			// its root, whereas Unity's DontDestroyOnLoad works only on root objects.
			if (go != null) go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) => EngineHost.Copy(original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Copy(original, position, rotation);

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		public static Object[] FindObjectsOfType(Type type) =>
			EngineHost.AllObjects.Where(g => g.activeInHierarchy)
				.SelectMany(g => new Object[] { g }.Concat(g.components))
				.Where(type.IsInstanceOfType).ToArray();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
