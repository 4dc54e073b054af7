/*
 * Property attribute that stores a prefix and a suffix string. The one-string constructor puts its
 * text into only one of them, chosen by prefixInstead.
 */
using UnityEngine;

namespace Branevia.Attributes {
  public class AffixAttribute : PropertyAttribute {
    public string Prefix;
    public string Suffix;
    public AffixAttribute(string suffix, bool prefixInstead = false) {
      Prefix = !prefixInstead ? "" : suffix;
      Suffix = !prefixInstead ? suffix : "";
    }
    public AffixAttribute(string prefix, string suffix) {
      Prefix = prefix;
      Suffix = suffix;
    }
  }
}
