/*
 * Turns the object each frame to face Target's position, doing nothing while Target is unset.
 */
using UnityEngine;

namespace Branevia.Components {
  public class SimpleLookAt : MonoBehaviour {
    public Transform Target;
    
    public void Update() {
      if (Target != null) {
        this.transform.LookAt(Target.position);
      }
    }
  }
}
