/*
 * Concrete, non-generic versions of the four animator parameter setters that fix the message type
 * to string. They add no behaviour of their own.
 */
namespace Branevia.Messaging.Animation
{
	public class SetAnimatorBoolOnStringMessage : SetAnimatorBoolOnMessage<string>
	{
	}

	public class SetAnimatorFloatOnStringMessage : SetAnimatorFloatOnMessage<string>
	{
	}

	public class SetAnimatorIntOnStringMessage : SetAnimatorIntOnMessage<string>
	{
	}

	public class SetAnimatorTriggerOnStringMessage : SetAnimatorTriggerOnMessage<string>
	{
	}
}
