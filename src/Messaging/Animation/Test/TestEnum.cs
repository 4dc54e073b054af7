/*
 * Three message identifiers that the test GUI raises through the message router.
 */
namespace Branevia.Messaging.Animation.Test
{
    public enum TestEnum
    {
        MessageA,
        MessageB,
        MessageC,
    }
}
