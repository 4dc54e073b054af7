/*
 * Component whose fields exercise each custom attribute: Affix in its three constructor forms,
 * EnumFlags with both layouts and both printing settings, and ReadOnly on a string.
 */
using UnityEngine;

namespace Branevia.Attributes.Test {
  public class AttributesTest : MonoBehaviour {
    [Header("Affix")]
    [Affix("X", true)] public int PrefixField;
    [Affix("Y", false)] public int SuffixField;
    [Affix("X", "Y")] public int AffixField;

    /// <summary>
    /// Each value is a distinct power of two, so the options combine as separate bits;
    /// OptionA|OptionC gives 5.
    /// </summary>
    public enum EValues {
      OptionA = 1,
      OptionB = 2,
      OptionC = 4
    }

    [Header("Enum Flags")]
    [EnumFlags(EnumFlagAttributeOption.Horizontal, false)] public EValues HorizontalEnumFlags;
    [EnumFlags(EnumFlagAttributeOption.Vertical, false)] public EValues VerticalEnumFlags;
    [EnumFlags(EnumFlagAttributeOption.Vertical, true)] public EValues VerticalEnumFlagsWithValue;

    [Header("Read Only")]
    [ReadOnly]
    public string ReadOnlyField = "Can't change this";
  }
}
