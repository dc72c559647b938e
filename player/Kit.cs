using System;
using UnityEngine;

// What the Unity editor would hold for the scenes: helpers that create objects with the project's components and set
// the inspector fields the code reads.
public static class Kit
{
	public static readonly GUISkin Skin = new GUISkin();

	public static GameObject Obj(string name, GameObject parent = null, Vector3? pos = null) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (pos.HasValue) go.transform.position = pos.Value;
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> init = null) where T : Component {
		var c = go.AddComponent<T>();
		var ge = c as GuiElement;
		if (ge != null) ge.skin = Skin;
		if (init != null) init(c);
		return c;
	}

	// A GUI element on its own child object, placed in its parent's space (x, y, w, h in 0..1).
	public static T Gui<T>(GameObject parent, string name, float x, float y, float w, float h, Action<T> init = null) where T : GuiElement {
		var go = Obj(name, parent);
		return Add<T>(go, e => { e.location = new Rect(x, y, w, h); e.scaleFromParent = true; if (init != null) init(e); });
	}

	public static GuiButton Button(GameObject parent, string text, GameObject target, string message, string param = "", float y = 0.5f) {
		return Gui<GuiButton>(parent, text, 0.4f, y, 0.2f, 0.06f, b => { b.text = text; b.target = target; b.targetMessage = message; b.targetParam = param; });
	}

	public static GuiLabel Label(GameObject parent, string name, string text = "", float y = 0.1f) {
		return Gui<GuiLabel>(parent, name, 0.1f, y, 0.8f, 0.06f, l => l.text = text);
	}

	// The root of a menu screen: the screen script on a full-screen object.
	public static T Screen<T>(string name, string back = null, Action<T> init = null) where T : StartMenuScreen {
		return Add<T>(Obj(name), s => { s.location = new Rect(0, 0, 1, 1); s.BackMenu = back; s.telemetryName = name; if (init != null) init(s); });
	}

	// A scene object that can be clicked: a box collider of the given size.
	public static GameObject Clickable(string name, GameObject parent, Vector3 pos, Vector3 size) {
		var go = Obj(name, parent, pos);
		Add<Collider>(go);
		go.collider.size = size;
		return go;
	}

	public static GameObject Asset(string path) {
		return (GameObject)Resources.Load(path);
	}
}
