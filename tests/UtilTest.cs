/*
 * Tests small utilities: GameObjectUtils lookups, layers and component adding, LazyObject,
 * RandomUtils picks, ScreenElementConfiguration and MoviePlayer. Output captures what an action
 * writes to the console as non-empty lines, which the movie test reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Branevia.Util;
using Branevia.Util.UI;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;
using static Branevia.Util.GameObjectUtils;
using static Branevia.Util.RandomUtils;

namespace Branevia.Tests.Util
{
	public class UtilTest : SceneTest
	{
		class Box : MonoBehaviour { }

		/// <summary>
		/// The console writer is restored in finally so a failing action leaves no output
		/// redirected.
		/// </summary>
		internal static string[] Output(Action action)
		{
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { action(); }
			finally { Console.SetOut(console); }
			return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void GameObjectUtilsFindsSetsLayersAndAdds()
		{
			var root = new GameObject();
			var hidden = Inactive("Hidden", root.transform);
			var leaf = new GameObject();
			leaf.transform.SetParent(hidden.transform, false);
			var boxes = new[] { hidden.AddComponent<Box>(), leaf.AddComponent<Box>(), leaf.AddComponent<Box>() };
			var found = new List<Box>();
			// Disabled objects count: the Box on inactive Hidden and both on its child are found,
			// in that order.
			FindObjectsOfTypeIncludeDisabled(found);
			Assert.Equal(boxes, found);

			// The layer named Water gives root 4; setting Hidden's subtree to 9 reaches its child
			// but not root.
			SetLayerRecursive(root, "Water");
			SetLayerRecursive(hidden, 9);
			Assert.Equal(new[] { 4, 9, 9 }, new[] { root.layer, hidden.layer, leaf.layer });

			Assert.Same(boxes[0], AddRequiredComponent<Box>(hidden));
			var added = AddRequiredComponent<Box>(root);
			Assert.Same(added, root.GetComponent<Box>());
		}

		[Fact]
		public void LazyObjectInitializesOnFirstReadAndDisposesOnce()
		{
			var made = 0;
			var disposed = new List<int>();
			// made counts factory calls, showing creation waits for the first read and happens
			// again after Dispose.
			var lazy = new LazyObject<int>(() => ++made, disposed.Add);
			Assert.Equal(0, made);
			Assert.Equal(1, lazy.Value);
			Assert.Equal(1, lazy.Value);
			lazy.Dispose();
			lazy.Dispose();
			Assert.Equal(new[] { 1 }, disposed);
			Assert.Equal(2, lazy.Value);
		}

		[Fact]
		public void RandomUtilsPicksOnlyWhatIsAllowed()
		{
			for (var i = 0; i < 100; i++)
			{
				var p = RandomInsideBounds(new Bounds(new Vector3(1, 2, 3), new Vector3(2, 4, 6)));
				Assert.True(Math.Abs(p.x - 1) <= 1 && Math.Abs(p.y - 2) <= 2 && Math.Abs(p.z - 3) <= 3);
			}
			Assert.Null(((List<string>)null).GetRandomItem());
			Assert.Null(new List<string>().GetRandomItem());
			var items = new List<string> { "a", "b", "c", "d" };
			Assert.Contains(items.GetRandomItem(), items);
			var weights = new[] { 1f, 0, 1, 1 };
			for (var i = 0; i < 50; i++)
			{
				Assert.Equal("a", items.GetRandomItem(s => s == "a"));
				Assert.NotEqual(1, GetRandomIndexFromWeights(weights));
				Assert.NotEqual("b", GetRandomItemFromWeightedList(items, weights));
				Assert.Equal("a", GetRandomItemFromWeightedList(items, weights, s => s != "c" && s != "d"));
				// The bool array marks what may be picked: of b and c only c has weight; adding
				// the predicate drops c, leaving a.
				Assert.Equal("c", GetRandomItemFromWeightedList(items, weights, new[] { false, true, true, false }));
				Assert.Equal("a", GetRandomItemFromWeightedList(items, weights, new[] { true, true, true, false }, s => s != "c"));
			}
			// Excluding a leaves three equal choices, so b takes about 100 of 300.
			Assert.InRange(Enumerable.Range(0, 300).Count(i => items.GetRandomItem(s => s != "a") == "b"), 80, 120);
			Random.InitState(24917099); // its first Random.value is 1
			Assert.Equal(1, GetRandomIndexFromWeights(new[] { 0f, 1f }));
		}

		class Screens : ScreenElementConfiguration<int>
		{
			public Screens(params ScreenElement[] elements)
			{
				_type = 1;
				_elements = elements.ToList();
			}
		}

		[Fact]
		public void ScreenElementConfigurationShowsItsOwnType()
		{
			var shown = Inactive("Shown");
			var hidden = new GameObject();
			var screens = new Screens(new ScreenElement { Element = shown, IsActive = true }, new ScreenElement { Element = hidden });
			// Per the asserts, elements marked IsActive show only when the notified type is 1, the
			// others the reverse; DeactivateAll hides them.
			screens.NotifyType(2);
			Assert.True(!shown.activeSelf && hidden.activeSelf);
			screens.NotifyType(1);
			Assert.True(shown.activeSelf && !hidden.activeSelf);
			screens.DeactivateAll();
			Assert.False(shown.activeSelf);
		}

		[Fact]
		public void MoviePlayerPlaysEachMovieThenSwapsObjects()
		{
			var splash = new GameObject();
			var menu = Inactive("Menu");
			var player = Inactive("Movies").AddComponent<MoviePlayer>();
			player.MovieFilenames = new List<string> { "a.mp4", "b.mp4" };
			player.BGColor = new Color(1, 0, 0);
			player.DisableObjectAfterStart = splash;
			player.EnableObjectAfterDone = menu;
			player.gameObject.SetActive(true);
			// Each movie start shows as a console line; the first starts on the first frame and
			// the splash object is disabled.
			Assert.Equal(new[] { "[Movie] a.mp4 on RGBA(1.000, 0.000, 0.000, 1.000) (CancelOnInput)" }, Output(() => Player.Frame()));
			Assert.False(splash.activeSelf);
			Assert.Equal("[Movie] b.mp4", Output(() => Player.Frame())[0].Substring(0, 13));
			Assert.False(menu.activeSelf);
			Player.Frame();
			Assert.True(menu.activeSelf);

			// With PlayOnStart false nothing plays until Play is called.
			player = Inactive("Later").AddComponent<MoviePlayer>();
			player.PlayOnStart = false;
			player.MovieFilenames.Add("c.mp4");
			player.gameObject.SetActive(true);
			Assert.Empty(Output(() => Player.Frame()));
			Assert.Single(Output(player.Play));
		}
	}
}
