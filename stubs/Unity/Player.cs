// A plain stand-in for the game engine, not the engine: the player's frame loop, time and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The host's part: what the engine's player does around the scripts.</summary>
	public static class Player
	{
		static bool _started;

		/// <summary>Starts the player and runs every [RuntimeInitializeOnLoadMethod] of the loaded assemblies, once.</summary>
		public static void Start()
		{
			if (_started) return;
			_started = true;
			Application.isPlaying = true;
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
			foreach (var reference in assemblies.ToList().SelectMany(a => a.GetReferencedAssemblies()))
				if (assemblies.All(a => a.FullName != reference.FullName)) assemblies.Add(Assembly.Load(reference));
			// The load type given to the attribute is ignored here, so every such method runs once
			// at this point in reflection order, whereas Unity runs BeforeSceneLoad methods before
			// the scene loads and AfterSceneLoad methods after it.
			var methods = assemblies.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
				.SelectMany(a => a.GetTypes())
				.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
			foreach (var method in methods) method.Invoke(null, null);
		}

		static List<T> Running<T>() where T : Behaviour
		{
			return Engine.Objects.ToList().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<T>()).Where(b => b.isActiveAndEnabled).ToList();
		}

		static void Call(IEnumerable<MonoBehaviour> behaviours, string method)
		{
			foreach (var behaviour in behaviours)
				if (behaviour.isActiveAndEnabled) Engine.Call(behaviour, method);
		}

		/// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			var behaviours = Running<MonoBehaviour>();
			foreach (var behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
			{
				behaviour.started = true;
				Engine.Call(behaviour, "Start");
			}
			// No physics step runs in a frame here and FixedUpdate is never called, while Unity
			// calls FixedUpdate at a fixed interval before Update.
			Call(behaviours, "Update");
			Coroutine.Resume(false);
			foreach (var animator in Running<Animator>()) animator.Update(Time.deltaTime);
			foreach (var source in Running<AudioSource>()) source.Advance(Time.unscaledDeltaTime);
			Call(Running<MonoBehaviour>(), "LateUpdate");
			Call(Running<MonoBehaviour>(), "OnGUI");
			Coroutine.Resume(true);
			foreach (var obj in Engine.PendingDestroy.ToList()) Engine.DestroyNow(obj);
			Engine.PendingDestroy.Clear();
		}

		public static void Frames(int count, float deltaTime = 1f / 60f)
		{
			for (var i = 0; i < count; i++) Frame(deltaTime);
		}

		/// <summary>Starts a fresh scene: every object of the loaded scene is destroyed.</summary>
		public static void NewScene()
		{
			foreach (var go in Engine.Objects.Where(o => o.transform.parent == null && o.scene == Scene.Loaded).ToList())
				Engine.DestroyNow(go);
			Engine.PendingDestroy.Clear();
		}

		/// <summary>The application gains or loses focus.</summary>
		public static void Focus(bool hasFocus)
		{
			foreach (var behaviour in Running<MonoBehaviour>())
				for (var t = behaviour.GetType(); t != null; t = t.BaseType)
				{
					var method = t.GetMethod("OnApplicationFocus", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
					if (method == null) continue;
					method.Invoke(behaviour, new object[] { hasFocus });
					break;
				}
		}
	}

	public static class Time
	{
		public static int frameCount { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This advances by the unscaled frame delta the host passes in, unlike Unity, where it
		/// reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			deltaTime = delta * timeScale;
			time += deltaTime;
			unscaledTime += delta;
			realtimeSinceStartup += delta;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> Running = new List<Coroutine>();
		readonly MonoBehaviour _owner;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		float _until;
		int _frame;
		bool _done;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine);
			Running.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal void Stop()
		{
			_done = true;
			Running.Remove(this);
		}

		internal static void StopAll(Behaviour owner)
		{
			foreach (var coroutine in Running.Where(c => c._owner == owner).ToList()) coroutine.Stop();
		}

		void Step()
		{
			while (!_done)
			{
				var top = _stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0) Stop();
					continue;
				}
				var nested = top.Current as IEnumerator;
				if (nested != null)
				{
					_stack.Push(nested);
					continue;
				}
				_wait = top.Current;
				_frame = Time.frameCount;
				if (_wait is WaitForSeconds) _until = Time.time + ((WaitForSeconds)_wait).seconds;
				if (_wait is WaitForSecondsRealtime) _until = Time.unscaledTime + ((WaitForSecondsRealtime)_wait).seconds;
				return;
			}
		}

		bool Due(bool endOfFrame)
		{
			if (_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (_wait is WaitForSeconds) return Time.time >= _until;
			if (_wait is WaitForSecondsRealtime) return Time.unscaledTime >= _until;
			var other = _wait as Coroutine;
			return other != null ? other._done : _frame < Time.frameCount;
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (var coroutine in Running.ToList())
				if (!coroutine._done && coroutine.Due(endOfFrame)) coroutine.Step();
		}
	}
}
