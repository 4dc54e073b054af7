/*
 * Forwards a sound group name to DoctorAudio as a 2D sound, a 3D sound at this object's current
 * position, or a 3D sound attached to this transform.
 */
using Branevia.Debugging;
using UnityEngine;

namespace Branevia.Sound.Components
{
    public class SoundEventDispatcher : MonoBehaviour
    {
        public virtual void PlaySound2D(string groupName)
        {
            DoctorAudio.Play2D(groupName);
        }

        public virtual void PlaySound3D(string groupName)
        {
            DoctorAudio.Play3D(groupName, transform.position);
        }

        public virtual void PlaySound3DAttached(string groupName)
        {
            DoctorAudio.Play3D(groupName, transform);
        }
    }
}
