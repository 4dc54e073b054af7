/*
 * Forwards the animator's state callbacks to components that implement the matching handler
 * interface, so ordinary components can react to them. Call<T> gathers receivers from the
 * animator's own object, or from its whole child hierarchy when CallInChildren is set. It
 * optionally adds receivers from the parents, then invokes the action on each one in list order.
 */
using Branevia.DataStructures;
using UnityEngine;

namespace Branevia.Animation
{
	public class StateMachineEventDispatcher : StateMachineBehaviour
	{
		public bool CallInChildren = false;
		public bool CallInParents = false;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Call<IAnimatorStateEnterHandler>(animator, receiver => receiver.OnStateEnter(animator, stateInfo, layerIndex));
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Call<IAnimatorStateExitHandler>(animator, receiver => receiver.OnStateExit(animator, stateInfo, layerIndex));
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Call<IAnimatorStateUpdateHandler>(animator, receiver => receiver.OnStateUpdate(animator, stateInfo, layerIndex));
		}

		public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Call<IAnimatorStateMoveHandler>(animator, receiver => receiver.OnStateMove(animator, stateInfo, layerIndex));
		}

		public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Call<IAnimatorStateIKHandler>(animator, receiver => receiver.OnStateIK(animator, stateInfo, layerIndex));
		}
		private void Call<T>(Component animator, System.Action<T> action)
		{
			using (var receivers = PooledList<T>.Get())
			{
				// The true argument includes components on inactive children.
				if (CallInChildren)
					animator.GetComponentsInChildren(true, receivers);
				else
					animator.GetComponents(receivers);

				// GetComponentsInParent also returns the animator's own object, so Contains skips
				// receivers already gathered. With both flags on, a handler on the animator's
				// object is invoked once, not twice.
				if (CallInParents)
				{
					using (var parentReceivers = PooledList<T>.Get())
					{
						animator.GetComponentsInParent(true, parentReceivers);

						for (int i = 0; i < parentReceivers.Count; i++)
						{
							if (!receivers.Contains(parentReceivers[i]))
								receivers.Add(parentReceivers[i]);
						}
					}
				}

				for (int i = 0; i < receivers.Count; i++)
				{
					action.Invoke(receivers[i]);
				}
			}
		}
	}
}
