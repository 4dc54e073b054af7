// A plain stand-in for the game engine, not the engine: events, UI, physics callbacks' arguments, the GUI and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void Invoke() { foreach (var listener in _listeners.ToArray()) listener(); }
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// Only interactable is kept; Unity's Button also has an onClick event and the state of a
	/// selectable.
	/// </summary>
	public class Button : Behaviour
	{
		public bool interactable { get; set; } = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine
{
	public class Collider : Component { }

	public class Collision
	{
		/// <summary>The host's part: a contact with that object, as physics reports it.</summary>
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
		public GameObject gameObject { get; private set; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class GUIContent
	{
		public string text;
		public Texture image;
		public static readonly GUIContent none = new GUIContent();
		public GUIContent(string text = "") { this.text = text; }
	}

	/// <summary>Each control drawn prints one line; the host types into the next text field and clicks a control by its label.</summary>
	public static class GUI
	{
		static string _typed;
		static string _click;

		public static bool enabled { get; set; } = true;

		/// <summary>The host's part: the next text field drawn gets this text.</summary>
		public static void Type(string text) { _typed = text; }

		/// <summary>The host's part: the next control drawn with this label is clicked.</summary>
		public static void Click(string label) { _click = label; }

		internal static void Print(string control, string text) { Console.WriteLine("[" + control + "] " + text + (enabled ? "" : " (disabled)")); }

		internal static bool Clicked(string label)
		{
			if (_click == null || _click != label || !enabled) return false;
			_click = null;
			return true;
		}

		internal static string Typed(string text)
		{
			if (_typed == null || !enabled) return text;
			text = _typed;
			_typed = null;
			return text;
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// The layout calls do nothing, so areas, rows and columns place no controls; Unity
		/// arranges the controls drawn between them.
		/// </summary>
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void Label(string text) { GUI.Print("Label", text); }

		public static string TextField(string text)
		{
			text = GUI.Typed(text);
			GUI.Print("TextField", text);
			return text;
		}

		public static bool Button(string text)
		{
			GUI.Print("Button", text);
			return GUI.Clicked(text);
		}
	}

	public class PropertyAttribute : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class SelectionBase : Attribute { }

	/// <summary>
	/// Only the one-type constructor exists, while Unity also takes two or three required types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		/// <summary>
		/// Unity also has a parameterless constructor that defaults to AfterSceneLoad; this one
		/// needs an argument and drops it.
		/// </summary>
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
