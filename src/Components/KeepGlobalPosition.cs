/*
 * Holds the object at a captured world position or returns it to its starting local position.
 * Three public flags drive this and are checked every Update.
 */
using UnityEngine;

namespace Branevia.Components {
  public class KeepGlobalPosition : MonoBehaviour {
    public bool ResetNow;
    public bool KeepPositionNow;
    public bool CaptureGlobalPosNow;

    /// <summary>
    /// This stays zero until CaptureGlobalPosition runs, so enabling KeepPositionNow first pins the
    /// object to the world origin.
    /// </summary>
    private Vector3 _referencePosition;
    private Vector3 _referenceLocalPos;

    private void DoReset() {
      this.transform.localPosition = _referenceLocalPos;
    }

    public void Awake() {
      _referenceLocalPos = this.transform.localPosition;
    }


    public void CaptureGlobalPosition() {
      _referencePosition = this.transform.position;
    }

    public void Update() {
      // ResetNow is not cleared, so while it is set the local position is reset every frame.
      if (ResetNow) {
        DoReset();
      }
      // Capture runs before the hold, so setting both flags in one frame holds the freshly
      // captured position.
      if (CaptureGlobalPosNow) {
        CaptureGlobalPosition();
        CaptureGlobalPosNow = false;
      }
      if (KeepPositionNow) {
        this.transform.position = _referencePosition;
      }
    }
  }
}
