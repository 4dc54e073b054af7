using UnityEngine;

namespace Branevia.Messaging.Animation.Test
{
	/// <summary>
	/// This message dispatcher is responsible for dispatching TestEnumMessages, messages holding
	/// references to TestEnum values. Classes make a subscription request to this Dispatcher in order
	/// to become notified if any script or object in the scene changes the TestEnum value.
	/// </summary>
	public class TestEnumMessageDispatcher : MessageDispatcherWithParam<TestEnum, int> { }
}
