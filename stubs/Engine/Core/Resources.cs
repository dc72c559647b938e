// Stand-in for UnityEngine's Resources and TextAsset (engine not available here): registered prefabs, text files under ResourcesPath, blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		static Object Load(string path, Type type)
		{
			var prefab = EngineHost.PrefabAsset(path);
			if (prefab != null)
				return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogWarning("Resources.Load: no prefab " + path);
				return null;
			}
			string key = type.Name + ":" + path;
			if (cache.TryGetValue(key, out var found)) return found;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path)), stem = Path.GetFileName(path);
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
				if (file != null) return cache[key] = new TextAsset(stem, File.ReadAllText(file));
				if (type == typeof(TextAsset)) return null;
			}
			// Any other missing asset becomes a blank placeholder named by its path and cached,
			// where Unity returns null when nothing is under Resources at that path.
			var art = (Object)Activator.CreateInstance(type.IsAssignableFrom(typeof(Texture2D)) ? typeof(Texture2D) : type, true);
			art.name = path;
			return cache[key] = art;
		}
	}
}
