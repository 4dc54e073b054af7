// A plain stand-in for the game engine, not the engine: the animator and its controller.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		internal object value;
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public int shortNameHash;
		public float normalizedTime;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>The host's part: a state of the controller, as the editor authors it.</summary>
	public class AnimatorState
	{
		internal string layerName, stateName;
		internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public float length = 1f;

		public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour
		{
			var behaviour = ScriptableObject.CreateInstance<T>();
			behaviours.Add(behaviour);
			return behaviour;
		}

		internal AnimatorStateInfo Info(float normalizedTime)
		{
			return new AnimatorStateInfo
			{
				fullPathHash = Animator.StringToHash(layerName + "." + stateName),
				shortNameHash = Animator.StringToHash(stateName),
				normalizedTime = normalizedTime
			};
		}
	}

	public class Animator : Behaviour
	{
		class Layer
		{
			public string name;
			public readonly List<AnimatorState> states = new List<AnimatorState>();
			public AnimatorState current, pending;
			public float time, pendingTime;
		}

		readonly List<AnimatorControllerParameter> _parameters = new List<AnimatorControllerParameter>();
		readonly List<Layer> _layers = new List<Layer>();

		/// <summary>The host's part: adds a parameter to the controller.</summary>
		public void AddParameter(string name, AnimatorControllerParameterType type)
		{
			object value = type == AnimatorControllerParameterType.Float ? 0f : type == AnimatorControllerParameterType.Int ? (object)0 : false;
			_parameters.Add(new AnimatorControllerParameter { name = name, type = type, value = value });
		}

		/// <summary>The host's part: adds a state to a layer of the controller ("Base Layer" first, then "Layer 1"...).</summary>
		public AnimatorState AddState(string stateName, int layer = 0)
		{
			while (_layers.Count <= layer) _layers.Add(new Layer { name = _layers.Count == 0 ? "Base Layer" : "Layer " + _layers.Count });
			var state = new AnimatorState { layerName = _layers[layer].name, stateName = stateName };
			_layers[layer].states.Add(state);
			return state;
		}

		public AnimatorControllerParameter[] parameters { get { return _parameters.ToArray(); } }
		public int layerCount { get { return _layers.Count; } }

		public static int StringToHash(string name)
		{
			unchecked
			{
				var hash = (int)2166136261;
				foreach (var c in name ?? "") hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		AnimatorControllerParameter Parameter(string name, AnimatorControllerParameterType type)
		{
			var parameter = _parameters.FirstOrDefault(p => p.name == name);
			if (parameter != null && (parameter.type == type || (type == AnimatorControllerParameterType.Bool && parameter.type == AnimatorControllerParameterType.Trigger)))
				return parameter;
			Debug.LogWarning("Parameter '" + name + "' does not exist.", this);
			return null;
		}

		T Get<T>(string name, AnimatorControllerParameterType type) { var p = Parameter(name, type); return p == null ? default(T) : (T)p.value; }
		void Set(string name, AnimatorControllerParameterType type, object value) { var p = Parameter(name, type); if (p != null) p.value = value; }

		public int GetInteger(string name) { return Get<int>(name, AnimatorControllerParameterType.Int); }
		public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
		public float GetFloat(string name) { return Get<float>(name, AnimatorControllerParameterType.Float); }
		public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
		public bool GetBool(string name) { return Get<bool>(name, AnimatorControllerParameterType.Bool); }
		public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value); }
		public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); }

		/// <summary>
		/// A hash that matches no state sets pending to null without a message, cancelling any
		/// earlier Play; Unity logs a warning instead.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			var l = _layers[layer];
			l.pending = l.states.FirstOrDefault(s => s.Info(0).fullPathHash == stateNameHash || s.Info(0).shortNameHash == stateNameHash);
			l.pendingTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var l = _layers[layerIndex];
			return l.current == null ? default(AnimatorStateInfo) : l.current.Info(l.time);
		}

		public void Update(float deltaTime)
		{
			for (var i = 0; i < _layers.Count; i++)
			{
				var l = _layers[i];
				if (l.current == null && l.pending == null && l.states.Count > 0) l.pending = l.states[0];
				if (l.pending != null)
				{
					if (l.current != null)
						foreach (var b in l.current.behaviours) b.OnStateExit(this, l.current.Info(l.time), i);
					l.current = l.pending;
					l.time = l.pendingTime;
					l.pending = null;
					// Here every trigger is cleared whenever any layer enters a state, Play
					// included; Unity clears a trigger only when a transition uses it.
					foreach (var p in _parameters.Where(p => p.type == AnimatorControllerParameterType.Trigger)) p.value = false;
					foreach (var b in l.current.behaviours) b.OnStateEnter(this, l.current.Info(l.time), i);
				}
				if (l.current == null) continue;
				l.time += deltaTime / l.current.length;
				foreach (var b in l.current.behaviours) b.OnStateUpdate(this, l.current.Info(l.time), i);
				foreach (var b in l.current.behaviours) b.OnStateMove(this, l.current.Info(l.time), i);
				// OnStateIK runs on every update here, whereas Unity calls it only on layers with
				// IK Pass set.
				foreach (var b in l.current.behaviours) b.OnStateIK(this, l.current.Info(l.time), i);
			}
		}
	}
}
