/*
 * Checks that SingletonResource.Instance returns the object registered under the type's full name,
 * keeps that first instance after another object is registered, and returns null with one logged
 * error when nothing is registered.
 */
using Branevia.Pattern.Singleton;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Pattern
{
	public class SingletonResourceTest : SceneTest
	{
		public class Kept : SingletonResource<Kept> { }
		public class Missing : SingletonResource<Missing> { }

		[Fact]
		public void LoadsTheResourceOnceOrLogsAnError()
		{
			var kept = Inactive("Kept").AddComponent<Kept>();
			Resources.Register(typeof(Kept).FullName, kept.gameObject);
			Assert.Same(kept, Kept.Instance);
			Resources.Register(typeof(Kept).FullName, new GameObject());
			Assert.Same(kept, Kept.Instance);
			Assert.Null(Missing.Instance);
			Assert.Equal(new[] { "Error: [SingletonResource] Could not find resource called " + typeof(Missing).FullName + "!" }, Logs);
		}
	}
}
