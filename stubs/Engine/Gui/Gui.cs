// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, styles, skins) (engine not available here): each call records a GuiControl and returns the host's scripted result.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GuiControl
	{
		public int Index;
		public string Kind, Text, Texture;
		public bool On;
		public Rect Rect;
		internal int Depth;
	}

	public static class GuiFrame
	{
		public static List<GuiControl> Controls { get; private set; } = new List<GuiControl>();
		public static int Click = -1, TypeIndex = -1;
		public static string TypeText;
		static List<GuiControl> frame = new List<GuiControl>();
		static GuiControl clickOn, typeOn;

		public static void Begin()
		{
			frame = new List<GuiControl>();
			clickOn = At(Click);
			typeOn = At(TypeIndex);
			GUI.matrix = Matrix4x4.identity;
			GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white;
			GUI.depth = 0;
			Event.current = new Event { type = InputFrame.key.HasValue ? EventType.KeyDown : EventType.Repaint, keyCode = InputFrame.key ?? KeyCode.None };
		}

		static GuiControl At(int index) => index >= 0 && index < Controls.Count ? Controls[index] : null;

		public static void End()
		{
			var list = frame.OrderByDescending(c => c.Depth).ToList();
			for (int i = 0; i < list.Count; i++) list[i].Index = i;
			Controls = list;
			Click = TypeIndex = -1;
			TypeText = null;
		}

		internal static GuiControl Add(string kind, Rect? r, string text, Texture tex, GUIStyle style)
		{
			var c = new GuiControl { Kind = kind, Text = text, Depth = GUI.depth, Rect = r.HasValue ? ToScreen(r.Value) : default };
			c.Texture = tex is not null ? tex.name : style?.normal?.background?.name;
			frame.Add(c);
			return c;
		}

		// A tap lands on the control the host chose in the last frame, wherever it is drawn in this one (a field's text is its own).
		static bool Hit(ref GuiControl on, GuiControl c)
		{
			if (on == null || on.Kind != c.Kind || !on.Rect.Equals(c.Rect) || on.Texture != c.Texture || c.Kind != "field" && on.Text != c.Text)
				return false;
			on = null;
			return true;
		}

		internal static bool Clicked(GuiControl c) => Hit(ref clickOn, c);
		internal static bool Typed(GuiControl c) => TypeText != null && Hit(ref typeOn, c);

		static Rect ToScreen(Rect r)
		{
			var p = new[] { new Vector3(r.x, r.y, 0), new Vector3(r.x + r.width, r.y, 0), new Vector3(r.x, r.y + r.height, 0), new Vector3(r.x + r.width, r.y + r.height, 0) }
				.Select(GUI.matrix.MultiplyPoint3x4).ToArray();
			float x = p.Min(v => v.x), y = p.Min(v => v.y);
			return new Rect(x, y, p.Max(v => v.x) - x, p.Max(v => v.y) - y);
		}

		internal static bool Button(Rect? r, string text, Texture tex, GUIStyle style) => Clicked(Add("button", r, text, tex, style));

		internal static bool Toggle(Rect? r, bool value, string text, GUIStyle style)
		{
			var c = Add("toggle", r, text, null, style);
			return c.On = value ^ Clicked(c);
		}

		internal static string Field(Rect? r, string text, GUIStyle style, int maxLength = int.MaxValue, char? mask = null)
		{
			var c = Add("field", r, text, null, style);
			if (Typed(c)) text = TypeText.Length > maxLength ? TypeText.Substring(0, maxLength) : TypeText;
			c.Text = mask.HasValue ? new string(mask.Value, (text ?? "").Length) : text;
			return text;
		}
	}

	public static class GUI
	{
		static GUISkin current;
		public static GUISkin skin { get => current ? current : current = new GUISkin(); set => current = value; }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static bool Button(Rect r, string text) => GuiFrame.Button(r, text, null, skin.button);
		public static bool Button(Rect r, string text, GUIStyle style) => GuiFrame.Button(r, text, null, style);
		public static bool Button(Rect r, Texture image, GUIStyle style) => GuiFrame.Button(r, null, image, style);
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) => GuiFrame.Toggle(r, value, text, style);
		public static string TextField(Rect r, string text, GUIStyle style) => GuiFrame.Field(r, text, style);
		public static string PasswordField(Rect r, string password, char maskChar, int maxLength, GUIStyle style) => GuiFrame.Field(r, password, style, maxLength, maskChar);
		public static void Box(Rect r, string text) => Box(r, text, skin.box);
		public static void Box(Rect r, string text, GUIStyle style) => GuiFrame.Add("box", r, text, null, style);
		public static void Label(Rect r, string text, GUIStyle style) => GuiFrame.Add("label", r, text, null, style);
		public static void Label(Rect r, Texture image) => GuiFrame.Add("image", r, null, image, null);
		public static void DrawTexture(Rect r, Texture image) => GuiFrame.Add("image", r, null, image, null);
		/// <summary>
		/// The scale mode, alpha flag and texture coordinates are ignored; the image is recorded
		/// exactly as a plain DrawTexture call would record it.
		/// </summary>
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend) => DrawTexture(r, image);
		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords) => DrawTexture(r, image);
		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords, bool alphaBlend) => DrawTexture(r, image);
		/// <summary>
		/// These three do nothing here; in Unity they drag the window, name the next control and
		/// move keyboard focus.
		/// </summary>
		public static void DragWindow(Rect r) { }
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	public class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => GuiFrame.Button(null, text, null, GUI.skin.button);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GuiFrame.Button(null, text, null, style);
		public static bool Button(GUIContent content, params GUILayoutOption[] options) => GuiFrame.Button(null, content.text, null, GUI.skin.button);
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => GuiFrame.Toggle(null, value, content.text, GUI.skin.toggle);
		public static string TextField(string text, params GUILayoutOption[] options) => GuiFrame.Field(null, text, GUI.skin.textField);
		public static void Label(string text, params GUILayoutOption[] options) => GuiFrame.Add("label", null, text, null, GUI.skin.label);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GuiFrame.Add("label", null, text, null, style);
		/// <summary>
		/// Layout options carry no values, and GUILayout controls are recorded with an empty rect,
		/// unlike Unity, which sizes and places them.
		/// </summary>
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// The scroll position comes back unchanged, while Unity returns the position after the
		/// user has scrolled.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) => pos;
		public static Vector2 BeginScrollView(Vector2 pos, bool alwaysH, bool alwaysV, GUIStyle hBar, GUIStyle vBar, params GUILayoutOption[] options) => pos;
		public static Vector2 BeginScrollView(Vector2 pos, bool alwaysH, bool alwaysV, GUIStyle hBar, GUIStyle vBar, GUIStyle background, params GUILayoutOption[] options) => pos;
		public static void EndScrollView() { }
	}

	public class GUIContent
	{
		internal string text;
		public GUIContent(string text) { this.text = text; }
		/// <summary>
		/// The tooltip is dropped, whereas Unity's GUIContent keeps it.
		/// </summary>
		public GUIContent(string text, string tooltip) : this(text) { }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
			fontSize = other.fontSize;
			alignment = other.alignment;
		}

		public static implicit operator GUIStyle(string name) => GUI.skin.GetStyle(name);

		float Size => fontSize > 0 ? fontSize : 16;
		string[] Lines(GUIContent c) => (c.text ?? "").Split('\n');

		/// <summary>
		/// This is an estimate, not a measurement from the font as in Unity: half the font size per
		/// character and 1.25 sizes per line, so "Hello" at the default 16 gives 40 by 20.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) =>
			new Vector2(Lines(content).Max(l => l.Length) * Size / 2, Lines(content).Length * Size * 1.25f);

		/// <summary>
		/// Each line wraps into as many rows as its estimated width needs, with at least one row
		/// per line; 30 characters at size 16 in a width of 100 is 240 / 100, which rounds up to 3
		/// rows, giving 60.
		/// </summary>
		public float CalcHeight(GUIContent content, float width) =>
			Lines(content).Sum(l => Math.Max(1, (float)Math.Ceiling(l.Length * Size / 2 / Math.Max(width, 1)))) * Size * 1.25f;
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public GUIStyle GetStyle(string name) => styles.TryGetValue(name ?? "", out var s) ? s : styles[name ?? ""] = new GUIStyle();
		public GUIStyle box { get => GetStyle("box"); set => styles["box"] = value; }
		public GUIStyle button { get => GetStyle("button"); set => styles["button"] = value; }
		public GUIStyle label { get => GetStyle("label"); set => styles["label"] = value; }
		public GUIStyle textField { get => GetStyle("textfield"); set => styles["textfield"] = value; }
		public GUIStyle toggle { get => GetStyle("toggle"); set => styles["toggle"] = value; }
		public GUIStyle horizontalScrollbar { get => GetStyle("horizontalscrollbar"); set => styles["horizontalscrollbar"] = value; }
		public GUIStyle verticalScrollbar { get => GetStyle("verticalscrollbar"); set => styles["verticalscrollbar"] = value; }
	}

	public static class GUIUtility
	{
		internal static string clipboard;
		public static int hotControl { get; set; }

		public static void RotateAroundPivot(float angle, Vector2 pivot) =>
			GUI.matrix = Matrix4x4.Mul(Matrix4x4.Mul(Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one),
				Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0), Quaternion.identity, Vector3.one)), GUI.matrix);
	}

	public class GUILayer : Behaviour { }

	public class TextEditor
	{
		public GUIContent content = new GUIContent("");
		bool selected;
		public void SelectAll() => selected = true;
		/// <summary>
		/// Copies only after SelectAll, and only into the internal clipboard field, not the system
		/// clipboard that Unity's TextEditor writes to.
		/// </summary>
		public void Copy() { if (selected) GUIUtility.clipboard = content.text; }
	}
}
