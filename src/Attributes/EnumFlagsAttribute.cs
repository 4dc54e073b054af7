/*
 * Property attribute that carries a layout option, which defaults to Horizontal, and a
 * value-printing flag. The two-argument constructor chains to the one-argument one, so
 * PrintBoolValue is set before Option.
 */
using UnityEngine;

namespace Branevia.Attributes {
  public class EnumFlagsAttribute : PropertyAttribute {
    public bool PrintBoolValue;
    public EnumFlagAttributeOption Option = EnumFlagAttributeOption.Horizontal;
    public EnumFlagsAttribute(bool printBoolValue = true) => PrintBoolValue = printBoolValue;
    public EnumFlagsAttribute(EnumFlagAttributeOption option, bool printBoolValue = true) : this(printBoolValue) => Option = option;
  }
}
