/*
 * Saves one snapshot of an animator and restores it later. PushAnimatorState records each layer's
 * current state and every parameter's value. PopAnimatorState plays those states back at their
 * saved normalized time and rewrites the parameters. Only one snapshot is held: a second push
 * before a pop is refused with a warning, and so is a pop with nothing pushed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Animation
{
	public class AnimatorStatePreserver
	{
		/// <summary>
		/// Holds one entry per layer, sized from the layer count at construction.
		/// </summary>
		private readonly AnimatorStateInfo[] _animatorState;
		private readonly List<AnimatorParameter> _parameters;
		private readonly Animator _animator;
		private bool _hasStateStored;

		public AnimatorStatePreserver(Animator animator)
		{
			_animator = animator;
			_hasStateStored = false;
			_animatorState = new AnimatorStateInfo[_animator.layerCount];
			_parameters = new List<AnimatorParameter>();
		}

		public void PushAnimatorState()
		{
			if (_hasStateStored)
			{
				Debug.LogWarning("AnimatorStatePreserver::PushAnimator() => Stacking multiple states is not currently supported!");
				return;
			}

			StoreStates();
			StoreParameters();
			_hasStateStored = true;
		}

		public void PopAnimatorState()
		{
			if (!_hasStateStored)
			{
				Debug.LogWarning("AnimatorStatePreserver::PopAnimatorState() => Must be called after pushing an animator state!");
				return;
			}

			// Update(0) evaluates the animator without advancing time. The second call makes the
			// Play and Set calls take effect before this method returns.
			_animator.Update(0);
			ApplyStoredStates();
			ApplyStoredParameters();
			_animator.Update(0);
			_hasStateStored = false;
		}

		#region Utilities for Storing States

		private void StoreStates()
		{
			for (int i = 0; i < _animator.layerCount; ++i)
			{
				_animatorState[i] = _animator.GetCurrentAnimatorStateInfo(i);
			}
		}

		private void ApplyStoredStates()
		{
			for (int i = 0; i < _animator.layerCount; ++i)
			{
				_animator.Play(_animatorState[i].fullPathHash, i, _animatorState[i].normalizedTime);
			}
		}

		#endregion

		#region Utilities for Storing Parameters

		private void StoreParameters()
		{
			for (int i = 0; i < _animator.parameters.Length; ++i)
			{
				var rawParameter = _animator.parameters[i];
				var parameter = new AnimatorParameter(_animator, rawParameter.name, rawParameter.type);
				_parameters.Add(parameter);
			}
		}

		private void ApplyStoredParameters()
		{
			for (int i = 0; i < _parameters.Count; ++i)
			{
				var parameter = _parameters[i];
				// Triggers have no stored value and match no case, so they are not restored.
				switch (parameter.ParameterType)
				{
					case AnimatorControllerParameterType.Int:
						_animator.SetInteger(parameter.ParameterName, (int)parameter.Data);
						break;
					case AnimatorControllerParameterType.Float:
						_animator.SetFloat(parameter.ParameterName, (float)parameter.Data);
						break;
					case AnimatorControllerParameterType.Bool:
						_animator.SetBool(parameter.ParameterName, (bool)parameter.Data);
						break;
				}
			}

			// Cleared so the next push starts from an empty list.
			_parameters.Clear();
		}

		#endregion

	}
}
