// Stand-in for the Unity engine (not rebuilt here): the immediate-mode GUI. Nothing is drawn; each
// control drawn in an OnGUI pass is recorded as "Kind:text", and the host can press a button or
// toggle, or move a slider, in the next pass. GUILayout places controls in a simple one-pass layout.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			alignment = other.alignment;
			normal.textColor = other.normal.textColor;
			normal.background = other.normal.background;
		}

		// A style name: that style of the current skin.
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}
	}

	public class GUISkin : ScriptableObject
	{
		GUIStyle m_label = Named("label");
		GUIStyle m_button = Named("button");
		GUIStyle m_toggle = Named("toggle");
		GUIStyle m_horizontalSlider = Named("horizontalslider");
		GUIStyle[] m_customStyles = new GUIStyle[0];

		static GUIStyle s_error = Named("error");

		static GUIStyle Named(string name)
		{
			GUIStyle style = new GUIStyle();
			style.name = name;
			return style;
		}

		public GUIStyle label
		{
			get { return m_label; }
			set { m_label = value; }
		}

		public GUIStyle button
		{
			get { return m_button; }
			set { m_button = value; }
		}

		public GUIStyle toggle
		{
			get { return m_toggle; }
			set { m_toggle = value; }
		}

		public GUIStyle horizontalSlider
		{
			get { return m_horizontalSlider; }
			set { m_horizontalSlider = value; }
		}

		public GUIStyle[] customStyles
		{
			get { return m_customStyles; }
			set { m_customStyles = value; }
		}

		// Built-in and custom styles, by name regardless of case, as Unity finds them.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle[] builtIn = new GUIStyle[] { m_label, m_button, m_toggle, m_horizontalSlider };
			for (int i = 0; i < builtIn.Length; i++)
			{
				if (string.Compare(builtIn[i].name, styleName, System.StringComparison.OrdinalIgnoreCase) == 0)
					return builtIn[i];
			}
			for (int i = 0; i < m_customStyles.Length; i++)
			{
				if (m_customStyles[i] != null && string.Compare(m_customStyles[i].name, styleName, System.StringComparison.OrdinalIgnoreCase) == 0)
					return m_customStyles[i];
			}
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return s_error;
		}
	}

	// No caller passes layout options; the type is here for GUILayout's signatures.
	public class GUILayoutOption
	{
	}

	public class GUI
	{
		static GUISkin s_defaultSkin;
		static GUISkin s_skin;
		static Matrix4x4 s_matrix = Matrix4x4.identity;
		static Color s_color = Color.white;
		static Color s_contentColor = Color.white;
		static bool s_enabled = true;

		static List<string> s_controls = new List<string>();
		static List<string> s_published = new List<string>();
		static HashSet<int> s_pendingPresses = new HashSet<int>();
		static Dictionary<int, float> s_pendingSlides = new Dictionary<int, float>();
		static HashSet<int> s_presses = new HashSet<int>();
		static Dictionary<int, float> s_slides = new Dictionary<int, float>();

		// Setting null gives the default skin back.
		public static GUISkin skin
		{
			get
			{
				if (s_skin != null)
					return s_skin;
				if (s_defaultSkin == null)
				{
					s_defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
					s_defaultSkin.name = "GameSkin";
				}
				return s_defaultSkin;
			}
			set { s_skin = value; }
		}

		public static Matrix4x4 matrix
		{
			get { return s_matrix; }
			set { s_matrix = value; }
		}

		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		public static Color contentColor
		{
			get { return s_contentColor; }
			set { s_contentColor = value; }
		}

		// While false, controls are still drawn (recorded) but never clicked.
		public static bool enabled
		{
			get { return s_enabled; }
			set { s_enabled = value; }
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, text, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return EngineClicked(EngineRecord("Button", text));
		}

		public static void Label(Rect position, string text)
		{
			Label(position, text, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			EngineRecord("Label", text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		// Nothing is clipped or drawn, so a group changes nothing that is recorded.
		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}

		internal static IList<string> EngineControls
		{
			get { return s_published; }
		}

		// Starts a pass with a fresh list and Unity's state at the start of OnGUI; the presses and
		// slides asked for since the last pass apply to this one.
		internal static void EngineBeginPass()
		{
			s_controls = new List<string>();
			s_enabled = true;
			s_matrix = Matrix4x4.identity;
			s_color = Color.white;
			s_contentColor = Color.white;
			s_skin = null;
			s_presses = s_pendingPresses;
			s_slides = s_pendingSlides;
			s_pendingPresses = new HashSet<int>();
			s_pendingSlides = new Dictionary<int, float>();
			GUILayoutUtility.EngineBeginPass();
		}

		internal static void EngineEndPass()
		{
			s_published = s_controls;
			s_presses.Clear();
			s_slides.Clear();
		}

		internal static void EnginePress(int index)
		{
			s_pendingPresses.Add(index);
		}

		internal static void EngineSlide(int index, float value)
		{
			s_pendingSlides[index] = value;
		}

		internal static void EngineReset()
		{
			s_controls = new List<string>();
			s_published = new List<string>();
			s_pendingPresses.Clear();
			s_pendingSlides.Clear();
			s_presses.Clear();
			s_slides.Clear();
			s_enabled = true;
			s_matrix = Matrix4x4.identity;
			s_color = Color.white;
			s_contentColor = Color.white;
			s_skin = null;
			GUILayoutUtility.EngineBeginPass();
		}

		// Appends "kind:text" and returns the control's index in this pass.
		internal static int EngineRecord(string kind, string text)
		{
			s_controls.Add(kind + ":" + text);
			return s_controls.Count - 1;
		}

		internal static bool EngineClicked(int index)
		{
			return s_enabled && s_presses.Contains(index);
		}

		// A slider returns the value the host slid it to (kept within its ends), else its own value,
		// and is recorded with the value it returns.
		internal static float EngineSlider(float value, float leftValue, float rightValue)
		{
			int index = s_controls.Count;
			if (s_enabled && s_slides.ContainsKey(index))
				value = Mathf.Clamp(s_slides[index], leftValue, rightValue);
			EngineRecord("Slider", value.ToString(CultureInfo.InvariantCulture));
			return value;
		}
	}

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return Button(text, GUI.skin.button, options);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineTextRect(text);
			return GUI.EngineClicked(GUI.EngineRecord("Button", text));
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Label(text, GUI.skin.label, options);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineTextRect(text);
			GUI.EngineRecord("Label", text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineRect(GUILayoutUtility.kToggleSize + GUILayoutUtility.EngineTextWidth(text), GUILayoutUtility.kLineHeight);
			if (GUI.EngineClicked(GUI.EngineRecord("Toggle", text)))
				return !value;
			return value;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineRect(GUILayoutUtility.kSliderWidth, GUILayoutUtility.kLineHeight);
			return GUI.EngineSlider(value, leftValue, rightValue);
		}

		public static void Space(float pixels)
		{
			GUILayoutUtility.EngineSpace(pixels);
		}

		// Without a second layout pass there is no spare room to share out.
		public static void FlexibleSpace()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineBeginGroup(false);
		}

		public static void EndHorizontal()
		{
			GUILayoutUtility.EngineEndGroup();
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
			GUILayoutUtility.EngineBeginGroup(true);
		}

		public static void EndVertical()
		{
			GUILayoutUtility.EngineEndGroup();
		}

		public static void BeginArea(Rect screenRect)
		{
			GUILayoutUtility.EngineBeginArea(screenRect);
		}

		public static void EndArea()
		{
			GUILayoutUtility.EngineEndArea();
		}
	}

	// The layout: a stack of groups, each placing its controls one after another (down a vertical
	// group, across a horizontal one). An area starts a vertical group at its own (0, 0), as Unity
	// areas have their own coordinates.
	public class GUILayoutUtility
	{
		internal const float kLineHeight = 20f;
		internal const float kCharWidth = 8f;
		internal const float kPadding = 8f;
		internal const float kToggleSize = 20f;
		internal const float kSliderWidth = 100f;

		class Group
		{
			public bool m_vertical;
			public float m_x;
			public float m_y;
			public float m_width;
			public float m_height;
			public float m_cursor;
		}

		static List<Group> s_groups = new List<Group>();
		static Rect s_lastRect;

		public static Rect GetLastRect()
		{
			return s_lastRect;
		}

		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return EngineTextRect(content.text);
		}

		internal static void EngineBeginPass()
		{
			s_groups.Clear();
			s_lastRect = new Rect(0f, 0f, 1f, 1f);
		}

		internal static float EngineTextWidth(string text)
		{
			return text.Length * kCharWidth + kPadding;
		}

		internal static Rect EngineTextRect(string text)
		{
			return EngineRect(EngineTextWidth(text), kLineHeight);
		}

		// The group being filled; outside any group, a vertical group over the whole screen.
		static Group Current()
		{
			if (s_groups.Count == 0)
			{
				Group screen = new Group();
				screen.m_vertical = true;
				screen.m_width = Screen.width;
				s_groups.Add(screen);
			}
			return s_groups[s_groups.Count - 1];
		}

		// Places a control: across the full width of a vertical group, or at its own width in a
		// horizontal one.
		internal static Rect EngineRect(float width, float height)
		{
			Group group = Current();
			Rect rect;
			if (group.m_vertical)
			{
				rect = new Rect(group.m_x, group.m_y + group.m_cursor, group.m_width, height);
				group.m_cursor += height;
			}
			else
			{
				rect = new Rect(group.m_x + group.m_cursor, group.m_y, width, height);
				group.m_cursor += width;
				group.m_height = Mathf.Max(group.m_height, height);
			}
			s_lastRect = rect;
			return rect;
		}

		internal static void EngineSpace(float pixels)
		{
			Current().m_cursor += pixels;
		}

		internal static void EngineBeginGroup(bool vertical)
		{
			Group parent = Current();
			Group group = new Group();
			group.m_vertical = vertical;
			if (parent.m_vertical)
			{
				group.m_x = parent.m_x;
				group.m_y = parent.m_y + parent.m_cursor;
				group.m_width = parent.m_width;
			}
			else
			{
				group.m_x = parent.m_x + parent.m_cursor;
				group.m_y = parent.m_y;
			}
			s_groups.Add(group);
		}

		// Closes a group, places it in its parent, and makes its rect the last rect.
		internal static void EngineEndGroup()
		{
			Group group = Current();
			s_groups.RemoveAt(s_groups.Count - 1);
			if (group.m_vertical)
				EngineRect(group.m_width, group.m_cursor);
			else
				EngineRect(group.m_cursor, group.m_height);
		}

		internal static void EngineBeginArea(Rect screenRect)
		{
			Group area = new Group();
			area.m_vertical = true;
			area.m_width = screenRect.width;
			s_groups.Add(area);
		}

		internal static void EngineEndArea()
		{
			s_groups.RemoveAt(s_groups.Count - 1);
		}
	}

	public class GUIUtility
	{
		// Turns the GUI matrix by angle degrees around a point in GUI coordinates.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 turn = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one);
			GUI.matrix = turn * GUI.matrix;
		}
	}
}
