#if UNITY_EDITOR
using UnityEditor;
using UnityEngine;

namespace Branevia.Attributes.Editor {
  [CustomPropertyDrawer(typeof(ReadOnlyAttribute))]
  public class ReadOnlyDrawer : PropertyDrawer {
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label) {
      var enabled = GUI.enabled;
      GUI.enabled = false;
      EditorGUI.PropertyField(position, property, label);
      GUI.enabled = enabled;
    }
  }
}
#endif
