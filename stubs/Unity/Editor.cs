// A plain stand-in for the game engine, not the engine: the editor's inspector, property drawers and icons.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public class GUIStyle
	{
		/// <summary>
		/// Width is 7 per character and height 18 whatever the text, where Unity measures the text
		/// with the style's font.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2(content.text.Length * 7f, UnityEditor.EditorGUIUtility.singleLineHeight); }
	}
}

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class CustomPropertyDrawer : Attribute
	{
		/// <summary>The inspector's part: the attribute or field type that the drawer draws.</summary>
		public readonly Type type;
		public CustomPropertyDrawer(Type type) { this.type = type; }
	}

	/// <summary>
	/// attribute and fieldInfo have public setters here, so a caller can act as the inspector; in
	/// Unity only the editor sets them.
	/// </summary>
	public abstract class PropertyDrawer
	{
		/// <summary>Set by the inspector (the host) before it calls the drawer.</summary>
		public PropertyAttribute attribute { get; set; }
		/// <summary>Set by the inspector (the host) before it calls the drawer.</summary>
		public FieldInfo fieldInfo { get; set; }

		public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label) { }
		public virtual float GetPropertyHeight(SerializedProperty property, GUIContent label) { return EditorGUIUtility.singleLineHeight; }
	}

	public class SerializedObject
	{
		public SerializedObject(Object obj) { targetObject = obj; }
		public Object targetObject { get; private set; }

		public SerializedProperty FindProperty(string propertyPath)
		{
			// Only a field of the target itself is found, by name, whether serialized or not;
			// Unity finds serialized properties only and takes dotted paths to nested ones.
			var field = targetObject.GetType().GetField(propertyPath, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return field == null ? null : new SerializedProperty(targetObject, field);
		}
	}

	/// <summary>Reads and writes the target's field.</summary>
	public class SerializedProperty
	{
		readonly Object _target;
		readonly FieldInfo _field;

		internal SerializedProperty(Object target, FieldInfo field) { _target = target; _field = field; }

		public string name { get { return _field.Name; } }

		/// <summary>The name as the inspector shows it: "m_PrefixField" is "Prefix Field".</summary>
		public string displayName
		{
			get
			{
				var text = _field.Name.StartsWith("m_") ? _field.Name.Substring(2) : _field.Name.TrimStart('_');
				var result = new StringBuilder();
				for (var i = 0; i < text.Length; i++)
				{
					if (i > 0 && char.IsUpper(text[i]) && !char.IsUpper(text[i - 1])) result.Append(' ');
					result.Append(i == 0 ? char.ToUpperInvariant(text[i]) : text[i]);
				}
				return result.ToString();
			}
		}

		public int intValue
		{
			get { return Convert.ToInt32(value); }
			set { this.value = _field.FieldType.IsEnum ? Enum.ToObject(_field.FieldType, value) : Convert.ChangeType(value, _field.FieldType); }
		}

		internal object value { get { return _field.GetValue(_target); } set { _field.SetValue(_target, value); } }

		internal void Parse(string text) { value = Convert.ChangeType(text, _field.FieldType, CultureInfo.InvariantCulture); }
	}

	/// <summary>Each control drawn prints one line and is answered as GUI's are: GUI.Type and GUI.Click.</summary>
	public static class EditorGUI
	{
		const float LabelWidth = 150f;

		public static Rect PrefixLabel(Rect totalPosition, GUIContent label)
		{
			GUI.Print("PrefixLabel", label.text);
			return new Rect(totalPosition.x + LabelWidth, totalPosition.y, totalPosition.width - LabelWidth, totalPosition.height);
		}

		public static void LabelField(Rect position, string label) { GUI.Print("Label", label); }

		public static bool ToggleLeft(Rect position, string label, bool value)
		{
			GUI.Print("Toggle", (value ? "[x] " : "[ ] ") + label);
			return GUI.Clicked(label) ? !value : value;
		}

		public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label)
		{
			var text = Convert.ToString(property.value, CultureInfo.InvariantCulture);
			var typed = GUI.Typed(text);
			if (typed != text) property.Parse(typed);
			GUI.Print("PropertyField", (string.IsNullOrEmpty(label.text) ? "" : label.text + ": ") + typed);
			return false;
		}
	}

	public static class EditorStyles
	{
		public static GUIStyle label { get; } = new GUIStyle();
	}

	public static class EditorGUIUtility
	{
		static readonly ConditionalWeakTable<Object, Texture2D> Icons = new ConditionalWeakTable<Object, Texture2D>();

		public static float singleLineHeight { get { return 18f; } }

		public static GUIContent IconContent(string name) { return new GUIContent { image = new Texture2D { name = name } }; }

		public static void SetIconForObject(Object obj, Texture2D icon) { Icons.AddOrUpdate(obj, icon); }

		public static Texture2D GetIconForObject(Object obj) { return Icons.TryGetValue(obj, out var icon) ? icon : null; }
	}
}
