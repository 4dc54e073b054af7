/*
 * Plays the configured hover and click sound groups through DoctorAudio when the pointer enters or
 * clicks this object, but only while its Button is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.Sound.Components
{
    [RequireComponent(typeof(Button))]
    public class ButtonSounds : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        public string HoverSound = "";
        public string ClickSound = "";

        private bool Playable
        {
            get
            {
                var button = GetComponent<Button>();
                // With no Button found, sounds still play.
                return button == null || button.interactable;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Playable)
            {
                DoctorAudio.Play2D(HoverSound);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Playable)
            {
                DoctorAudio.Play2D(ClickSound);
            }
        }
    }
}
