// Stand-in for the Unity player loop (engine not available here): the frame loop, messages, scenes, prefabs and copying, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static int deferDepth;
		internal static bool assetMode;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
		static readonly List<(string name, bool additive, AsyncOperation op)> pendingLoads = new List<(string, bool, AsyncOperation)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static GameObject hover, pressed;
		static string resourcesPath;

		public static event Action Tick;
		public static bool QuitRequested;
		public static int FrameCount { get; private set; }
		public static bool Busy => pendingLoads.Count > 0 || WWW.Pending > 0;
		public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g.IsDestroyed).ToArray();

		public static string ResourcesPath => resourcesPath ??= FindResources(AppContext.BaseDirectory)
			?? FindResources(Directory.GetCurrentDirectory()) ?? Path.Combine("Assets", "Resources");

		static string FindResources(string from)
		{
			for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets", "Resources");
			return null;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}

		public static void RegisterPrefab(string path, Action<GameObject> build) => prefabs[path] = build;

		/// <summary>
		/// One call is one simulated frame, run when the host calls it rather than on a clock as
		/// Unity's loop is; FrameCount goes up only at the very end, so Time.time stays FrameCount
		/// / 30 through Update, coroutines, OnGUI and that frame's scene loads.
		/// </summary>
		public static void Frame()
		{
			InputFrame.Begin();
			MouseEvents();
			foreach (var mb in pendingStart.ToArray())
			{
				if (mb.IsDestroyed) pendingStart.Remove(mb);
				if (mb.IsDestroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				pendingStart.Remove(mb);
				mb.started = true;
				if (TryCall(mb, "Start", null, false, out object result) && result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			SendToLive("Update");
			// repeated so that a coroutine waiting on one that just ended goes on this frame; each steps once a frame
			for (bool stepped = true; stepped;)
			{
				stepped = false;
				foreach (var co in coroutines.ToArray())
				{
					if (co.done) continue;
					if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
					else if (co.Ready) { co.Step(); stepped = true; }
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Action a in Tick?.GetInvocationList() ?? new Delegate[0])
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			SendToLive("LateUpdate");
			GuiFrame.Begin();
			SendToLive("OnGUI");
			GuiFrame.End();
			while (toDestroy.Count > 0)
			{
				var list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			Compact();
			LoadPendingScenes();
			FrameCount++;
		}

		static void MouseEvents()
		{
			GameObject hit = null;
			var cam = Camera.main;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h)) hit = h.collider.gameObject;
			if (hover != hit)
			{
				if (hover) Deliver(hover, "OnMouseExit", null, false, false);
				hover = hit;
				if (hit) Deliver(hit, "OnMouseEnter", null, false, false);
			}
			if (hit) Deliver(hit, "OnMouseOver", null, false, false);
			if (hit && Input.GetMouseButtonDown(0))
			{
				pressed = hit;
				Deliver(hit, "OnMouseDown", null, false, false);
			}
			if (!InputFrame.MouseUpThisFrame) return;
			if (pressed) Deliver(pressed, "OnMouseUp", null, false, false);
			pressed = null;
		}

		static void SendToLive(string message)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && mb.started && !mb.IsDestroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message);
		}

		public static void SendToAll(string message, object arg)
		{
			foreach (var g in AllObjects) Deliver(g, message, arg, true, false);
		}

		// --- messages by name, any access, 0 or 1 parameter ---

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			found = new MethodInfo[2];
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && n < 2 && !m.IsGenericMethodDefinition) found[n] ??= m;
				}
			return methods[(type, name)] = found;
		}

		internal static bool TryCall(Component target, string name, object arg, bool hasArg, out object result)
		{
			var m = Methods(target.GetType(), name);
			result = null;
			MethodInfo method = m[0];
			object[] args = null;
			if (hasArg && m[1] != null)
			{
				var p = m[1].GetParameters()[0].ParameterType;
				if (arg == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(arg))
				{
					method = m[1];
					args = new[] { arg };
				}
			}
			if (method == null) return false;
			try { result = method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void Call(Component target, string name) => TryCall(target, name, null, false, out _);

		internal static bool Deliver(GameObject go, string name, object arg, bool hasArg, bool warn)
		{
			bool any = false;
			if (!go.IsDestroyed && go.activeInHierarchy)
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour && !c.IsDestroyed) any |= TryCall(c, name, arg, hasArg, out _);
			if (!any && warn) Debug.LogWarning("SendMessage " + name + " has no receiver!");
			return any;
		}

		// --- life cycle ---

		internal static void Wake(Component c)
		{
			c.awoken = true;
			if (c is MonoBehaviour mb)
			{
				Call(mb, "Awake");
				pendingStart.Add(mb);
			}
			(c as Behaviour)?.Refresh();
		}

		static void WakeAll()
		{
			foreach (var c in components.ToArray())
				if (!c.awoken && !c.IsDestroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		// runs a scene build or a copy with Awake/OnEnable held back until it is complete
		static void Deferred(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { if (--deferDepth == 0) WakeAll(); }
		}

		internal static void ActivityChanged(GameObject root)
		{
			foreach (var g in root.Tree())
				foreach (var c in g.components.ToArray())
				{
					if (!c.awoken && !g.isAsset && deferDepth == 0 && g.activeInHierarchy && !c.IsDestroyed) Wake(c);
					else (c as Behaviour)?.Refresh();
				}
			foreach (var co in coroutines)
				if (!co.owner.gameObject.activeInHierarchy) co.done = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
				return;
			}
			var go = o as GameObject;
			var tree = go != null ? go.Tree() : new List<GameObject>();
			var comps = go != null ? tree.SelectMany(g => g.components).ToList() : new List<Component> { o as Component };
			comps.RemoveAll(c => c == null);
			foreach (var c in comps)
			{
				c.dying = true;
				(c as Behaviour)?.Refresh();
			}
			foreach (var c in comps)
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
			foreach (var c in comps) c.IsDestroyed = true;
			foreach (var g in tree) g.IsDestroyed = true;
			o.IsDestroyed = true;
			if (go != null) go.transform.parent?.children.Remove(go.transform);
			else if (o is Component comp) comp.gameObject.components.Remove(comp);
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.IsDestroyed);
			components.RemoveAll(c => c.IsDestroyed);
		}

		// --- scenes and prefabs ---

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			var op = new AsyncOperation();
			if (scenes.ContainsKey(name)) pendingLoads.Add((name, additive, op));
			else
			{
				Debug.LogError("Level '" + name + "' is not registered");
				op.isDone = true;
			}
			return op;
		}

		static void LoadPendingScenes()
		{
			var loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (var (name, additive, op) in loads)
			{
				if (!additive)
				{
					foreach (var g in AllObjects)
						if (g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
					Compact();
				}
				try { Deferred(scenes[name]); }
				catch (Exception e) { Debug.LogException(e); }
				op.isDone = true;
				// The level number passed is the scene's place in registration order (the first
				// registered is 0), not its build-settings index as in Unity; a name registered
				// again keeps its first place.
				if (!additive) SendToAll("OnLevelWasLoaded", sceneOrder.IndexOf(name));
			}
		}

		/// <summary>
		/// Prefabs are built on first load from code given to RegisterPrefab, not read from asset
		/// files as in Unity. The built object is made in asset mode and kept out of the scene
		/// lists, so it never wakes, updates or shows up in a find, and it is reused until
		/// destroyed.
		/// </summary>
		internal static GameObject PrefabAsset(string path)
		{
			if (!prefabs.TryGetValue(path, out var build)) return null;
			if (prefabAssets.TryGetValue(path, out var asset) && asset) return asset;
			bool prev = assetMode;
			assetMode = true;
			asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			try { build(asset); }
			catch (Exception e) { Debug.LogException(e); }
			finally { assetMode = prev; }
			return prefabAssets[path] = asset;
		}

		// --- Instantiate: copy the tree, then the serialised fields with references into the tree remapped ---

		internal static Object Copy(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("Cannot instantiate " + original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			bool prev = assetMode;
			assetMode = false;
			try
			{
				Deferred(() =>
				{
					CopyTree(source, null, map, pairs);
					foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
					var root = (GameObject)map[source];
					root.name = source.name + " (Clone)";
					if (position.HasValue) root.transform.position = position.Value;
					if (rotation.HasValue) root.transform.rotation = rotation.Value;
				});
			}
			finally { assetMode = prev; }
			return (Object)map[original];
		}

		static void CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.SetActive(source.activeSelf);
			go.transform.parent = parent;
			go.transform.position = source.transform.position;
			go.transform.rotation = source.transform.rotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source.components.ToArray())
				if (!(c is Transform))
				{
					var copy = go.AddComponent(c.GetType());
					map[c] = copy;
					pairs.Add((c, copy));
				}
			foreach (var child in source.transform.children.ToArray()) CopyTree(child.gameObject, go.transform, map, pairs);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (var t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		// the field types Unity's serialiser keeps
		static bool Serialized(Type t)
		{
			// Arrays and lists pass whenever their element type does, so nested collections such
			// as List<int[]> are copied here, whereas Unity's serialiser skips a collection inside
			// a collection.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly || PlainSerializable(t);
		}

		static bool PlainSerializable(Type t) =>
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			switch (value)
			{
				// A null field stays null in the copy even when its type is a plain serialisable
				// class; Unity's serialiser gives such a field a fresh instance instead.
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) newList.Add(CopyValue(item, map, depth));
					return newList;
			}
			var type = value.GetType();
			if (!PlainSerializable(type)) return value;
			if (depth >= 7) return null;
			var plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, plain, map, depth + 1);
			return plain;
		}

		public static void Reset()
		{
			foreach (var g in AllObjects)
				if (g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			components.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			pendingStart.Clear();
			pendingLoads.Clear();
			prefabAssets.Clear();
			Resources.cache.Clear();
			hover = pressed = null;
			FrameCount = 0;
			deferDepth = 0;
			assetMode = false;
			QuitRequested = false;
		}
	}
}
