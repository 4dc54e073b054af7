/*
 * Declares five single-method interfaces, one for each Animator state callback (enter, exit, IK,
 * move and update), and each method receives the Animator, the state's AnimatorStateInfo and the
 * layer index, so a type can implement only the callbacks it needs.
 */
using UnityEngine;

namespace Branevia.Animation
{
    public interface IAnimatorStateEnterHandler
    {
        void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }

    public interface IAnimatorStateExitHandler
    {
        void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }

    public interface IAnimatorStateIKHandler
    {
        void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }

    public interface IAnimatorStateMoveHandler
    {
        void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }

    public interface IAnimatorStateUpdateHandler
    {
        void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
