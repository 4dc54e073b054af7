// A plain stand-in for the game engine, not the engine: objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (obj != null) Engine.PendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj); }

		/// <summary>
		/// Here a child object makes its whole root stay; Unity applies this only to root objects
		/// and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.sceneHandle = Scene.DontDestroy;
		}

		/// <summary>
		/// References in the copy are kept as they were, so one pointing into the copied hierarchy
		/// still points at the original; Unity's Instantiate points it at the matching clone.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var material = original as Material;
			if (material != null) return (T)(Object)new Material(material);
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			var clone = Engine.Clone(go, null, copies);
			clone.name = go.name + "(Clone)";
			Engine.Activate(clone);
			return (T)copies[original];
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal Scene sceneHandle = Scene.Loaded;

		public GameObject(string name = "New Game Object") : this(name, true) { }

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			Engine.Objects.Add(this);
			if (withTransform) AddComponentRaw(typeof(Transform));
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public int layer { get; set; }
		public Scene scene { get { return transform.root.gameObject.sceneHandle; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			var before = Engine.ActiveBehaviours(this);
			activeSelfValue = value;
			if (value) Engine.Activate(this);
			else Engine.Deactivate(this, before);
		}

		internal Component AddComponentRaw(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObjectValue = this;
			components.Add(component);
			return component;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			var component = AddComponentRaw(type);
			Serializer.InitDefaults(component);
			if (activeInHierarchy) Engine.Wake(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !((Object)(object)c).destroyed); }
		public T[] GetComponents<T>() { var list = new List<T>(); GetComponents(list); return list.ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.Where(c => !c.destroyed).OfType<T>()); }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var list = new List<T>(); GetComponentsInChildren(includeInactive, list); return list.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(transform, includeInactive, results);
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> results)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			results.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var child in t.children.ToList()) Collect(child, includeInactive, results);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { var list = new List<T>(); GetComponentsInParent(includeInactive, list); return list.ToArray(); }
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					results.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { gameObject.GetComponents(results); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInChildren(includeInactive, results); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInParent(includeInactive, results); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		internal bool awoken;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled) return;
				var wasRunning = isActiveAndEnabled;
				_enabled = value;
				if (!awoken) return;
				if (!wasRunning && isActiveAndEnabled) Engine.Enable(this);
				else if (wasRunning && !isActiveAndEnabled) Engine.Disable(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy && !destroyed; } }

		// Engine-side reactions of the engine's own behaviours.
		internal virtual void EngineEnabled() { }
		internal virtual void EngineDisabled() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { Coroutine.StopAll(this); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here; Unity also calls Awake and OnEnable on a new
		/// ScriptableObject.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	/// <summary>The engine's side: the objects, the life-cycle calls, destroying and cloning.</summary>
	internal static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static readonly List<Object> PendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo Find(Type type, string method)
		{
			MethodInfo found;
			if (Methods.TryGetValue((type, method), out found)) return found;
			for (var t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 0);
			return Methods[(type, method)] = found;
		}

		public static void Call(Component component, string method)
		{
			if (!(component is MonoBehaviour)) return;
			var m = Find(component.GetType(), method);
			if (m == null) return;
			try { m.Invoke(component, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var o in Tree(child.gameObject)) yield return o;
		}

		public static List<Behaviour> ActiveBehaviours(GameObject go)
		{
			return Tree(go).SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.awoken && b.isActiveAndEnabled).ToList();
		}

		public static void Wake(Component component)
		{
			var behaviour = component as Behaviour;
			if (behaviour == null || behaviour.awoken || component.destroyed) return;
			behaviour.awoken = true;
			Call(component, "Awake");
			if (behaviour.isActiveAndEnabled) Enable(behaviour);
		}

		/// <summary>Wakes and enables what became active in the hierarchy below go.</summary>
		public static void Activate(GameObject go, List<Behaviour> wereRunning = null)
		{
			if (!go.activeInHierarchy) return;
			foreach (var o in Tree(go).Where(o => o.activeInHierarchy).ToList())
				foreach (var component in o.components.ToList())
				{
					var behaviour = component as Behaviour;
					if (behaviour == null || !o.activeInHierarchy) continue;
					if (!behaviour.awoken) Wake(behaviour);
					else if (behaviour.isActiveAndEnabled && (wereRunning == null || !wereRunning.Contains(behaviour))) Enable(behaviour);
				}
		}

		public static void Deactivate(GameObject go, List<Behaviour> wereRunning)
		{
			foreach (var behaviour in wereRunning.Where(b => !b.isActiveAndEnabled)) Disable(behaviour);
			foreach (var behaviour in Tree(go).Where(o => !o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()))
				Coroutine.StopAll(behaviour);
		}

		public static void Enable(Behaviour behaviour) { behaviour.EngineEnabled(); Call(behaviour, "OnEnable"); }
		public static void Disable(Behaviour behaviour) { behaviour.EngineDisabled(); Call(behaviour, "OnDisable"); }

		public static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go == null)
			{
				DestroyComponent((Component)obj);
				return;
			}
			foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (var component in go.components.Skip(1).Reverse().ToList()) DestroyComponent(component);
			go.transform.SetParent(null, false);
			go.destroyed = true;
			go.transform.destroyed = true;
			Objects.Remove(go);
		}

		static void DestroyComponent(Component component)
		{
			if (component.destroyed) return;
			var behaviour = component as Behaviour;
			if (behaviour != null && behaviour.awoken)
			{
				if (behaviour.isActiveAndEnabled) Disable(behaviour);
				Coroutine.StopAll(behaviour);
				Call(behaviour, "OnDestroy");
			}
			component.destroyed = true;
			component.gameObject.components.Remove(component);
		}

		public static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			var clone = new GameObject(original.name, false) { layer = original.layer, activeSelfValue = original.activeSelfValue };
			copies[original] = clone;
			foreach (var component in original.components)
			{
				var copy = clone.AddComponentRaw(component.GetType());
				copies[component] = copy;
				Serializer.Copy(component, copy);
			}
			var t = clone.transform;
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (var child in original.transform.children) Clone(child.gameObject, t, copies);
			return clone;
		}
	}

	/// <summary>What the engine's serializer keeps of an object: its public and [SerializeField] fields.</summary>
	internal static class Serializer
	{
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t.Assembly != typeof(object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						yield return f;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
			       && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		public static void InitDefaults(object target, int depth = 0)
		{
			// Nesting stops after depth 7 here; Unity's serializer goes down ten levels.
			if (depth > 7) return;
			foreach (var f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t) || IsSerializableClass(t))
				{
					var value = Activator.CreateInstance(t, true);
					f.SetValue(target, value);
					if (!IsList(t)) InitDefaults(value, depth + 1);
				}
			}
		}

		public static void Copy(object from, object to)
		{
			var receiver = from as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnBeforeSerialize();
			foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from)));
			receiver = to as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnAfterDeserialize();
		}

		static object CopyValue(object value)
		{
			if (value == null || value is Object || value is string || value.GetType().IsValueType) return value;
			var type = value.GetType();
			if (type.IsArray)
			{
				var array = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i)), i);
				return copy;
			}
			if (IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(CopyValue(item));
				return list;
			}
			// A field holding a class that can't be serialized, such as a Dictionary, becomes null
			// in the copy; Unity leaves such a field as the new instance's own initializer set it.
			if (!IsSerializableClass(type)) return null;
			var instance = Activator.CreateInstance(type, true);
			Copy(value, instance);
			return instance;
		}
	}
}
