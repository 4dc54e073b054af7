/*
 * Marks its GameObject to survive scene loads as soon as the component wakes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Components {
  public class DontDestroyOnLoad : MonoBehaviour {
    [UsedImplicitly]
    void Awake() {
      Object.DontDestroyOnLoad(this.gameObject);
    }
  }
}
