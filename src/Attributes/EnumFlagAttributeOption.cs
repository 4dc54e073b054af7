/*
 * Defines an enum with two values, Horizontal and Vertical.
 */
namespace Branevia.Attributes
{
    public enum EnumFlagAttributeOption
    {
        Horizontal,
        Vertical,
    }
}
