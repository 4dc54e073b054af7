/*
 * Tests a static debug messenger. Activation checks go through the active instance and its list of
 * settings. The log helpers prefix each message with its level, add a type tag only for the typed
 * format overloads, and add the sender's name when a sender is passed. Output captures the written
 * lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Branevia.Tests.Util.UtilTest;
using D = Branevia.Debugging.DebugMessenger;

namespace Branevia.Tests.Debugging
{
	public class DebugMessengerTest : SceneTest
	{
		class Sender : MonoBehaviour { }

		[Fact]
		public void ChecksActivationFromTheEnabledInstance()
		{
			var messenger = Inactive("Debug").AddComponent<D>();
			messenger.DebugSettings.Add(new D.DebugSetting { DebugId = "On", Active = true });
			// The instance is still inactive, so even an active setting reports false.
			Assert.False(D.CheckDebugActivation("On"));
			messenger.gameObject.SetActive(true);
			Assert.True(D.CheckDebugActivation("On"));
			// Neither the sender nor the "Sender" id has a setting, so the check is false.
			Assert.False(D.CheckDebugActivation(new GameObject().AddComponent<Sender>()));
			Assert.False(D.CheckDebugActivation("Sender"));
			messenger.DebugSettings[0].Active = false;
			Assert.False(D.CheckDebugActivation("On"));
			Object.DestroyImmediate(messenger.gameObject);
			// Once the instance is destroyed, checks report false.
			Assert.False(D.CheckDebugActivation("Sender"));
		}

		[Fact]
		public void PrefixesOnlyTheTypedFormats()
		{
			var s = new GameObject("S").AddComponent<Sender>();
			var lines = Output(() =>
			{
				D.LogFormat(s, "{0}", 1);
				D.LogFormat(s, "{1}", 1, 2);
				D.LogFormat(s, "{2}", 1, 2, 3);
				D.LogFormat(s, "{3}", 1, 2, 3, 4);
				D.LogWarningFormat(s, "{0}", 1);
				D.LogWarningFormat(s, "{1}", 1, 2);
				D.LogWarningFormat(s, "{2}", 1, 2, 3);
				D.LogWarningFormat(s, "{3}", 1, 2, 3, 4);
				D.LogErrorFormat(s, "{0}", 1);
				D.LogErrorFormat(s, "{1}", 1, 2);
				D.LogErrorFormat(s, "{2}", 1, 2, 3);
				D.LogErrorFormat(s, "{3}", 1, 2, 3, 4);
				D.Log("a", s);
				D.LogWarning("b", s);
				D.LogError<Sender>("c");
				D.LogFormat<Sender>("d{0}", 1);
				D.LogFormat<Sender>(s, "e{0}", 1);
				D.LogWarningFormat<Sender>("f{0}", 1);
				D.LogWarningFormat<Sender>(s, "g{0}", 1);
				D.LogErrorFormat<Sender>("h{0}", 1);
				D.LogErrorFormat<Sender>(s, "i{0}", 1);
			});
			// Builds the twelve expected typed lines: for each of the three levels, one line for
			// each argument count from 1 to 4.
			var typed = new[] { "Log", "Warning", "Error" }.SelectMany(level => Enumerable.Range(1, 4).Select(i => "[" + level + "] [Sender] " + i + " (S)"));
			Assert.Equal(typed.Concat(new[] { "[Log] a (S)", "[Warning] b (S)", "[Error] c", "[Log] d1", "[Log] e1 (S)",
				"[Warning] f1", "[Warning] g1 (S)", "[Error] h1", "[Error] i1 (S)" }), lines);
		}
	}
}
