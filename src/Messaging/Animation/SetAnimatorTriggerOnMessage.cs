/*
 * Each setter implements ApplyParameter by writing one kind of animator parameter, named by
 * ParameterToSet. The inherited base decides when ApplyParameter runs and which value it receives.
 */
using System;

namespace Branevia.Messaging.Animation
{
	public abstract class SetAnimatorTriggerOnMessage<TMessage> : SetAnimatorParameterOnMessage<TMessage, object>
		where TMessage : IComparable
	{
		protected override void ApplyParameter(object value)
		{
			// A trigger carries no value, so the argument is ignored and the value type is only
			// object.
			Animator.SetTrigger(ParameterToSet);
		}
	}

	public abstract class SetAnimatorIntOnMessage<TMessage> : SetAnimatorParameterOnMessage<TMessage, int>
		where TMessage : IComparable
	{
		protected override void ApplyParameter(int value)
		{
			Animator.SetInteger(ParameterToSet, value);
		}
	}

	public abstract class SetAnimatorFloatOnMessage<TMessage> : SetAnimatorParameterOnMessage<TMessage, float>
		where TMessage : IComparable
	{
		protected override void ApplyParameter(float value)
		{
			Animator.SetFloat(ParameterToSet, value);
		}
	}

	public abstract class SetAnimatorBoolOnMessage<TMessage> : SetAnimatorParameterOnMessage<TMessage, bool>
		where TMessage : IComparable
	{
		protected override void ApplyParameter(bool value)
		{
			Animator.SetBool(ParameterToSet, value);
		}
	}
}
