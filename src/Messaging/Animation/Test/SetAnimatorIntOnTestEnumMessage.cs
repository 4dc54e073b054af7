/*
 * Binds the generic animator-integer message handler to TestEnum, adding no behaviour of its own.
 */
using UnityEngine;

namespace Branevia.Messaging.Animation.Test
{
	public class SetAnimatorIntOnTestEnumMessage : SetAnimatorIntOnMessage<TestEnum> { }
}
