/*
 * Invokes the UnityEvent once every frame while a pointer is held down on this object, starting on
 * pointer-down and stopping on pointer-up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Branevia.Plugins.Sound.Test
{
	public class DispatchEventOnHold : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public UnityEvent Event;

		private bool _isPressed;

		private void Update()
		{
			if (_isPressed)
			{
				Event.Invoke();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_isPressed = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_isPressed = false;
		}
	}
}
