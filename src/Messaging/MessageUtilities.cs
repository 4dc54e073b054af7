/*
 * MonoBehaviour bases that forward configured messages to MessageRouter along two paths.
 * Name-based dispatchers look a name up in MessageNames and send the MessagesToSend entry at the
 * same index. Collision dispatchers send the entry configured for each physics callback, but only
 * when that entry's DispatchMessage flag is set. Subclasses decide whether the message carries a
 * parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Messaging
{
	public abstract class BaseConditionalMessageDispatcher<TMessageInfo> : MonoBehaviour where TMessageInfo : BaseMessageInfo
	{
		protected void CheckDispatchMessage(TMessageInfo messageInfo)
		{
			// A cleared flag means this event sends nothing.
			if (messageInfo.DispatchMessage)
				DispatchMessage(messageInfo);
		}

		protected abstract void DispatchMessage(TMessageInfo messageInfo);
	}

	public abstract class BaseMessageDispatcher<TMessageInfo> : MonoBehaviour where TMessageInfo : BaseMessageInfo
	{
		public string Test;
		
		/// <summary>
		/// MessageNames runs in parallel with MessagesToSend: entry i of each belongs together.
		/// MessagesToSend must therefore be at least as long, or the index lookup throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		[HideInInspector]
		public List<string> MessageNames = new List<string>();

		public List<TMessageInfo> MessagesToSend = new List<TMessageInfo>();

		public void DispatchMessage(string messageName)
		{
			// Names are compared by ordinal value, ignoring case, so "Jump" matches "JUMP". Every
			// matching name sends its entry, so duplicate names send several messages, and an
			// unknown name sends none.
			for (var i = 0; i < MessageNames.Count; i++)
			{
				if (!MessageNames[i].Equals(messageName, StringComparison.OrdinalIgnoreCase))
					continue;
				// This path sends whatever the info's DispatchMessage flag holds.
				DispatchMessage(MessagesToSend[i]);
			}
		}

		protected abstract void DispatchMessage(TMessageInfo messageInfo);
	}

	public abstract class MessageDispatcher<TMessage, TInfo> : BaseMessageDispatcher<TInfo>
		where TInfo : MessageInfoNoParam<TMessage>
	{
		/// <summary>
		/// Sends a message straight to the router, without the configured lists.
		/// </summary>
		public void DispatchMessage(TMessage msg)
		{
			MessageRouter.RaiseMessage(msg);
		}

		protected override void DispatchMessage(TInfo messageInfo)
		{
			DispatchMessage(messageInfo.MessageToSend);
		}
	}

	public abstract class MessageDispatcher<TMessage> : MessageDispatcher<TMessage, MessageInfoNoParam<TMessage>>
	{
	}

	public abstract class MessageDispatcherWithParam<TMessage, TParam, TInfo> : BaseMessageDispatcher<TInfo>
		where TInfo : MessageInfoWithParam<TMessage, TParam>
	{
		public void DispatchMessage(TMessage msg)
		{
			MessageRouter.RaiseMessage(msg);
		}

		public void DispatchMessageWithParam(TMessage msg, TParam param)
		{
			MessageRouter.RaiseMessage(msg, param);
		}

		protected override void DispatchMessage(TInfo messageInfo)
		{
			// Configured entries on this path always send together with their stored parameter.
			DispatchMessageWithParam(messageInfo.MessageToSend, messageInfo.Param);
		}
	}

	public abstract class MessageDispatcherWithParam<TMessage, TParam>
		: MessageDispatcherWithParam<TMessage, TParam, MessageInfoWithParam<TMessage, TParam>>
	{
	}

	public abstract class
		BaseMessageDispatcherOnCollision<TMessageInfo> : BaseConditionalMessageDispatcher<TMessageInfo>
		where TMessageInfo : BaseMessageInfo
	{
		[SerializeField]
		public TMessageInfo MessageOnCollisionEnter;

		[SerializeField]
		public TMessageInfo MessageOnCollisionExit;

		[SerializeField]
		public TMessageInfo MessageOnTriggerEnter;

		[SerializeField]
		public TMessageInfo MessageOnTriggerExit;

		public LayerMask CollisionLayerMask;

		/// <summary>
		/// Each Unity physics callback sends its own configured message, but only when the other
		/// object's layer is in CollisionLayerMask.
		/// </summary>
		public void OnCollisionEnter(Collision collision)
		{
			if (IsInLayerMask(collision.gameObject))
				CheckDispatchMessage(MessageOnCollisionEnter);
		}

		public void OnCollisionExit(Collision collision)
		{
			if (IsInLayerMask(collision.gameObject))
				CheckDispatchMessage(MessageOnCollisionExit);
		}

		public void OnTriggerEnter(Collider other)
		{
			if (IsInLayerMask(other.gameObject))
				CheckDispatchMessage(MessageOnTriggerEnter);
		}

		public void OnTriggerExit(Collider other)
		{
			if (IsInLayerMask(other.gameObject))
				CheckDispatchMessage(MessageOnTriggerExit);
		}

		private bool IsInLayerMask(GameObject other)
		{
			return (CollisionLayerMask.value & (1 << other.layer)) != 0;
		}
	}

	public abstract class MessageDispatcherOnCollision<TMessage, TInfo>
		: BaseMessageDispatcherOnCollision<TInfo>
		where TInfo : MessageInfoNoParam<TMessage>
	{
		protected override void DispatchMessage(TInfo messageInfo)
		{
			MessageRouter.RaiseMessage(messageInfo.MessageToSend);
		}
	}

	public abstract class MessageDispatcherOnCollision<TMessage, TParam, TInfo>
		: BaseMessageDispatcherOnCollision<TInfo>
		where TInfo : MessageInfoWithParam<TMessage, TParam>
	{
		protected override void DispatchMessage(TInfo messageInfo)
		{
			MessageRouter.RaiseMessage(messageInfo.MessageToSend, messageInfo.Param);
		}
	}
}
