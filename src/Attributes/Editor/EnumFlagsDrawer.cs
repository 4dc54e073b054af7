#if UNITY_EDITOR
using System;
using UnityEditor;
using UnityEngine;

namespace Branevia.Attributes.Editor {
  [CustomPropertyDrawer(typeof(EnumFlagsAttribute))]
  public class EnumFlagsDrawer : PropertyDrawer {
    bool Vertical => ((EnumFlagsAttribute)attribute).Option == EnumFlagAttributeOption.Vertical;

    public override float GetPropertyHeight(SerializedProperty property, GUIContent label) {
      return EditorGUIUtility.singleLineHeight * (Vertical ? Enum.GetValues(fieldInfo.FieldType).Length : 1);
    }

    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label) {
      var values = Enum.GetValues(fieldInfo.FieldType);
      var height = EditorGUIUtility.singleLineHeight;
      position = EditorGUI.PrefixLabel(position, label);
      var width = Vertical ? position.width : position.width / values.Length;
      for (var i = 0; i < values.Length; i++) {
        var flag = Convert.ToInt32(values.GetValue(i));
        var set = (property.intValue & flag) != 0;
        var text = ((EnumFlagsAttribute)attribute).PrintBoolValue ? values.GetValue(i) + ": " + set : values.GetValue(i).ToString();
        var rect = Vertical ? new Rect(position.x, position.y + i * height, width, height) : new Rect(position.x + i * width, position.y, width, height);
        if (EditorGUI.ToggleLeft(rect, text, set) != set) {
          property.intValue = set ? property.intValue & ~flag : property.intValue | flag;
        }
      }
    }
  }
}
#endif
