/*
 * Serializable records describing a message to send: a DispatchMessage flag, the message itself,
 * and optionally one parameter. The flag is checked by the conditional dispatchers.
 */
using System;

namespace Branevia.Messaging
{
	[Serializable]
	public class BaseMessageInfo
	{
		public bool DispatchMessage;
	}

	[Serializable]
	public class MessageInfoNoParam<TMessage> : BaseMessageInfo
	{
		public TMessage MessageToSend;
	}

	[Serializable]
	public class MessageInfoWithParam<TMessage, TParam> : BaseMessageInfo
	{
		public TMessage MessageToSend;
		public TParam Param;
	}
}
