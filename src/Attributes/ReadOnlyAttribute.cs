/*
 * Marker property attribute with no data; its presence on a field is all it conveys.
 */
using UnityEngine;

namespace Branevia.Attributes {
  public class ReadOnlyAttribute : PropertyAttribute {}
}
