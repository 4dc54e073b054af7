/*
 * Routes messages by value. Listeners are kept per message value and per form: with no parameter,
 * or with a parameter of one type. A raise calls the listeners of its own value and form only.
 * The listeners of a raise are taken before any is called, so a listener may remove itself.
 */
using System;
using System.Collections.Generic;

namespace Branevia.Messaging
{
	public static class MessageRouter
	{
		private static readonly Dictionary<(object, Type), Delegate> _listeners = new Dictionary<(object, Type), Delegate>();

		public static void AddListener<TMessage>(TMessage message, Action<TMessage> listener)
		{
			Add(message, listener);
		}

		public static void AddListener<TMessage, TParam>(TMessage message, Action<TMessage, TParam> listener)
		{
			Add(message, listener);
		}

		public static void RemoveListener<TMessage>(TMessage message, Action<TMessage> listener)
		{
			Remove(message, listener);
		}

		public static void RemoveListener<TMessage, TParam>(TMessage message, Action<TMessage, TParam> listener)
		{
			Remove(message, listener);
		}

		public static void RaiseMessage<TMessage>(TMessage message)
		{
			var listeners = Get<Action<TMessage>>(message);
			if (listeners != null)
				listeners(message);
		}

		public static void RaiseMessage<TMessage, TParam>(TMessage message, TParam param)
		{
			var listeners = Get<Action<TMessage, TParam>>(message);
			if (listeners != null)
				listeners(message, param);
		}

		private static void Add(object message, Delegate listener)
		{
			var key = (message, listener.GetType());
			Delegate current;
			_listeners.TryGetValue(key, out current);
			_listeners[key] = Delegate.Combine(current, listener);
		}

		private static void Remove(object message, Delegate listener)
		{
			var key = (message, listener.GetType());
			Delegate current;
			if (!_listeners.TryGetValue(key, out current))
				return;

			current = Delegate.Remove(current, listener);
			if (current == null)
				_listeners.Remove(key);
			else
				_listeners[key] = current;
		}

		private static TDelegate Get<TDelegate>(object message) where TDelegate : class
		{
			Delegate listeners;
			_listeners.TryGetValue((message, typeof(TDelegate)), out listeners);
			return listeners as TDelegate;
		}
	}
}
