using Xunit;
namespace Branevia.Tests { public class SmokeTest : SceneTest { [Fact] public void Starts() { UnityEngine.Player.Frame(); } } }
