using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Branevia.Util;
using Branevia.Util.UI;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

namespace Branevia.Tests.Util
{
	public class UtilTest : SceneTest
	{
		class Box : MonoBehaviour { }

		[Fact]
		public void GameObjectUtilsFindsSetsLayersAndAdds()
		{
			var root = new GameObject("Root");
			var hidden = Inactive("Hidden", root.transform);
			var leaf = new GameObject("Leaf");
			leaf.transform.SetParent(hidden.transform, false);
			var boxes = new[] { hidden.AddComponent<Box>(), leaf.AddComponent<Box>(), leaf.AddComponent<Box>() };
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("Kept").AddComponent<Box>());
			var found = new List<Box>();
			GameObjectUtils.FindObjectsOfTypeIncludeDisabled(found);
			Assert.Equal(boxes, found);

			GameObjectUtils.SetLayerRecursive(root, "Water");
			Assert.Equal(new[] { 4, 4, 4 }, new[] { root.layer, hidden.layer, leaf.layer });
			GameObjectUtils.SetLayerRecursive(hidden, 9);
			Assert.Equal(new[] { 4, 9, 9 }, new[] { root.layer, hidden.layer, leaf.layer });

			Assert.Same(boxes[0], GameObjectUtils.AddRequiredComponent<Box>(hidden));
			var added = GameObjectUtils.AddRequiredComponent<Box>(root);
			Assert.Same(added, root.GetComponent<Box>());
		}

		[Fact]
		public void LazyObjectInitializesOnFirstReadAndDisposesOnce()
		{
			var made = 0;
			var disposed = new List<int>();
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
			var bounds = new Bounds(new Vector3(1, 2, 3), new Vector3(2, 4, 6));
			Random.InitState(3);
			for (var i = 0; i < 200; i++)
			{
				var p = RandomUtils.RandomInsideBounds(bounds);
				Assert.True(Math.Abs(p.x - 1) <= 1 && Math.Abs(p.y - 2) <= 2 && Math.Abs(p.z - 3) <= 3);
			}
			Assert.Null(((List<string>)null).GetRandomItem());
			Assert.Null(new List<string>().GetRandomItem());
			var items = new List<string> { "a", "b", "c", "d" };
			Assert.Contains(items.GetRandomItem(), items);
			var weights = new List<float> { 1, 0, 1, 1 };
			var active = new List<bool> { true, true, true, false };
			for (var seed = 0; seed < 50; seed++)
			{
				Random.InitState(seed);
				Assert.Equal("a", items.GetRandomItem(s => s == "a"));
				Assert.NotEqual(1, RandomUtils.GetRandomIndexFromWeights(weights));
				Assert.NotEqual("b", RandomUtils.GetRandomItemFromWeightedList(items, weights));
				Assert.Equal("a", RandomUtils.GetRandomItemFromWeightedList(items, weights, s => s != "c" && s != "d"));
				Assert.Equal("c", RandomUtils.GetRandomItemFromWeightedList(items, weights, new List<bool> { false, true, true, false }));
				Assert.Equal("a", RandomUtils.GetRandomItemFromWeightedList(items, weights, active, s => s != "c"));
			}
			// A seed whose first Random.value is 1.
			Random.InitState(24917099);
			Assert.Equal(1, RandomUtils.GetRandomIndexFromWeights(new[] { 0f, 1f }));
		}

		enum Kind { Menu, Game }

		class Screens : ScreenElementConfiguration<Kind>
		{
			public Screens(Kind type, params ScreenElement[] elements)
			{
				_type = type;
				_elements = elements.ToList();
			}
		}

		[Fact]
		public void ScreenElementConfigurationShowsItsOwnType()
		{
			var shown = Inactive("Shown");
			var hidden = new GameObject("Hidden");
			var screens = new Screens(Kind.Menu, new ScreenElement { Element = shown, IsActive = true },
				new ScreenElement { Element = hidden, IsActive = false });
			screens.NotifyType(Kind.Game);
			Assert.False(shown.activeSelf);
			Assert.True(hidden.activeSelf);
			screens.NotifyType(Kind.Menu);
			Assert.True(shown.activeSelf);
			Assert.False(hidden.activeSelf);
			screens.DeactivateAll();
			Assert.False(shown.activeSelf);
		}

		[Fact]
		public void MoviePlayerPlaysEachMovieThenSwapsObjects()
		{
			var splash = new GameObject("Splash");
			var menu = Inactive("Menu");
			var player = Inactive("Movies").AddComponent<MoviePlayer>();
			player.MovieFilenames = new List<string> { "a.mp4", "b.mp4" };
			player.BGColor = new Color(1, 0, 0);
			player.DisableObjectAfterStart = splash;
			player.EnableObjectAfterDone = menu;
			player.gameObject.SetActive(true);
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Player.Frame();
				Assert.False(splash.activeSelf);
				Player.Frame();
				Assert.False(menu.activeSelf);
				Player.Frame();
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.True(menu.activeSelf);
			Assert.Equal(new[] { "a.mp4", "b.mp4" }, output.ToString().Split('\n').Where(l => l.StartsWith("[Movie]")).Select(l => l.Split(' ')[1]));
			Assert.Contains("[Movie] a.mp4 on RGBA(1.000, 0.000, 0.000, 1.000)", output.ToString());
		}

		[Fact]
		public void MoviePlayerWaitsForPlayWhenNotPlayingOnStart()
		{
			var menu = Inactive("Menu");
			var player = Inactive("Movies").AddComponent<MoviePlayer>();
			player.PlayOnStart = false;
			player.EnableObjectAfterDone = menu;
			player.gameObject.SetActive(true);
			Player.Frame();
			Assert.False(menu.activeSelf);
			player.Play();
			Assert.True(menu.activeSelf);
		}
	}
}
