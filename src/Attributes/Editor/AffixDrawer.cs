#if UNITY_EDITOR
using UnityEditor;
using UnityEngine;

namespace Branevia.Attributes.Editor {
  [CustomPropertyDrawer(typeof(AffixAttribute))]
  public class AffixDrawer : PropertyDrawer {
    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label) {
      var affix = (AffixAttribute)attribute;
      position = EditorGUI.PrefixLabel(position, label);
      var prefixWidth = EditorStyles.label.CalcSize(new GUIContent(affix.Prefix)).x;
      var suffixWidth = EditorStyles.label.CalcSize(new GUIContent(affix.Suffix)).x;
      var fieldWidth = position.width - prefixWidth - suffixWidth;
      EditorGUI.LabelField(new Rect(position.x, position.y, prefixWidth, position.height), affix.Prefix);
      EditorGUI.PropertyField(new Rect(position.x + prefixWidth, position.y, fieldWidth, position.height), property, GUIContent.none);
      EditorGUI.LabelField(new Rect(position.x + prefixWidth + fieldWidth, position.y, suffixWidth, position.height), affix.Suffix);
    }
  }
}
#endif
