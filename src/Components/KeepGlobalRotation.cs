/*
 * Holds the object at the world rotation it had on Awake, cancelling rotation inherited from
 * parents.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Components {
  public class KeepGlobalRotation : MonoBehaviour {
    private Quaternion _rotation;
    [UsedImplicitly]
    void Awake() {
      _rotation = this.transform.rotation;
    }

    [UsedImplicitly]
    void LateUpdate() {
      this.transform.rotation = _rotation;
    }
  }
}
