/*
 * Pins the object's world rotation to the Euler angles given in Rotation.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Components {
  public class ForceGlobalRotation : MonoBehaviour {
    public Vector3 Rotation;
    private Quaternion _rotation;
    [UsedImplicitly]
    void Awake() {
      // The angles are converted only once here, so later edits to Rotation have no effect.
      _rotation = Quaternion.Euler(Rotation);
    }

    [UsedImplicitly]
    void LateUpdate() {
      this.transform.rotation = _rotation;
    }
  }
}
