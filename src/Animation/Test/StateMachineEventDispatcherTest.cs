/*
 * A handler that logs each enter and exit event with its object's name and the state name, showing
 * which objects the dispatcher reaches.
 */
using System.Linq;
using UnityEngine;

namespace Branevia.Animation.Test
{
	public class StateMachineEventDispatcherTest : MonoBehaviour, IAnimatorStateEnterHandler, IAnimatorStateExitHandler
	{
		private static readonly string[] StateNames = { "ClipA", "ClipB" };

		/// <summary>
		/// Hashes each known name and compares it with the short name hash; any state other than
		/// ClipA or ClipB gives null.
		/// </summary>
		string GetStateName(int hash)
		{
			return StateNames.FirstOrDefault(stateName => Animator.StringToHash(stateName) == hash);
		}

		public void OnStateEnter(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Debug.LogFormat("[StateMachineEventDispatcherTest] OnStateEnter called on {0} for state {1}", gameObject.name, GetStateName(stateInfo.shortNameHash));
		}

		public void OnStateExit(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Debug.LogFormat("[StateMachineEventDispatcherTest] OnStateExit called on {0} for state {1}", gameObject.name, GetStateName(stateInfo.shortNameHash));
		}
	}
}
