/*
 * Serializable, string-keyed info types and the dispatcher components that use them, with no
 * parameter or with an int or string parameter. They only close the generic bases over concrete
 * types and add no behaviour.
 */
using System;

namespace Branevia.Messaging
{
	[Serializable]
	public class StringMessageInfo : MessageInfoNoParam<string>
	{
	}

	/// <summary>
	/// Sends the string messages configured by name through the inherited name lookup.
	/// </summary>
	public class StringMessageDispatcher : MessageDispatcher<string, StringMessageInfo>
	{
	}

	public class StringMessageDispatcherOnCollision : MessageDispatcherOnCollision<string, StringMessageInfo>
	{
	}

	[Serializable]
	public class StringMessageInfoWithIntParam : MessageInfoWithParam<string, int>
	{
	}

	public class StringMessageDispatcherOnCollisionWithIntParam :
		MessageDispatcherOnCollision<string, int, StringMessageInfoWithIntParam>
	{
	}

	[Serializable]
	public class StringMessageInfoWithStringParam : MessageInfoWithParam<string, string>
	{
	}

	public class StringMessageDispatcherOnCollisionWithStringParam :
		MessageDispatcherOnCollision<string, string, StringMessageInfoWithStringParam>
	{
	}
}
