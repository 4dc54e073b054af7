/*
 * A parameterless event: Dispatch calls every listener added and not yet removed.
 */
using System;

namespace Branevia.Messaging
{
	public class Signal
	{
		private Action _listeners;

		public void AddListener(Action listener)
		{
			_listeners += listener;
		}

		public void RemoveListener(Action listener)
		{
			_listeners -= listener;
		}

		public void Dispatch()
		{
			var listeners = _listeners;
			if (listeners != null)
				listeners();
		}
	}
}
