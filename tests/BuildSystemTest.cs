/*
 * Tests a component that changes its object at runtime, by disabling it, destroying it or removing
 * the component, according to its flags and platform settings. It also tests a build-time check.
 * Filter returns the component on an inactive object so the flags are in place before activation
 * runs the runtime check.
 */
using Branevia.BuildSystem;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.BuildSystem
{
	public class BuildSystemTest : SceneTest
	{
		static PlatformDependentComponent Filter(bool disable = false, bool destroy = false, bool remove = false)
		{
			var p = Inactive("filtered").AddComponent<PlatformDependentComponent>();
			p.DisableObjectOnRuntime = disable;
			p.DestroyObjectOnRuntime = destroy;
			p.RemoveComponentOnRuntime = remove;
			return p;
		}

		[Fact]
		public void ExcludedPlatformDisablesTheObject()
		{
			// No platform is selected here, and activation is expected to disable the object at
			// once.
			var p = Filter(true);
			p.gameObject.SetActive(true);
			Assert.False(p.gameObject.activeSelf);
		}

		[Fact]
		public void ExcludedPlatformDestroysOrRemovesAsSet()
		{
			var destroyed = Filter(destroy: true);
			var removed = Filter(remove: true);
			destroyed.gameObject.SetActive(true);
			removed.gameObject.SetActive(true);
			// Destruction shows up only through Unity's overloaded ==, which is why == null is
			// used.
			Assert.True(destroyed.gameObject == null);
			Assert.True(removed.gameObject.activeSelf);
			Assert.Null(removed.gameObject.GetComponent<PlatformDependentComponent>());
		}

		[Fact]
		public void AllIncludesAndNoneExcludes()
		{
			var p = Filter();
			p.gameObject.SetActive(true);
			// With All set, later turning on DisableObjectOnRuntime leaves the object active.
			// Setting None then disables it within a frame, so the check runs on frames and not
			// only on activation.
			p.All = true;
			Player.Frame();
			p.DisableObjectOnRuntime = true;
			Player.Frame();
			Assert.True(p.gameObject.activeSelf);
			p.None = true;
			Player.Frame();
			Assert.False(p.gameObject.activeSelf);
		}

		[Fact]
		public void BuildTimeCheckRemovesOnlyWhenAsked()
		{
			var kept = Filter();
			kept.DoBuildTimeCheck();
			Assert.False(kept.gameObject == null);
			var p = Filter();
			// The build-time check destroys the object only when RemoveOnBuild is set.
			p.RemoveOnBuild = true;
			p.DoBuildTimeCheck();
			Assert.True(p.gameObject == null);
		}
	}
}
