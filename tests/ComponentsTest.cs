/*
 * Tests small transform helpers: surviving a scene load, forcing or keeping a world rotation,
 * turning toward a target, and two position keepers that share member names. Both Near overloads
 * compare with a tolerance so float error does not fail the asserts.
 */
using System;
using Branevia.Components;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Components
{
	public class ComponentsTest : SceneTest
	{
		/// <summary>
		/// For unit quaternions a dot product near 1 in magnitude means the same rotation. The
		/// absolute value is needed because q and -q describe the same rotation.
		/// </summary>
		static void Near(Quaternion e, Quaternion a) { Assert.True(Math.Abs(e.x * a.x + e.y * a.y + e.z * a.z + e.w * a.w) > 0.9999f); }
		/// <summary>
		/// A squared distance under 1e-6 means the vectors are within 0.001 of each other.
		/// </summary>
		static void Near(Vector3 e, Vector3 a) { Assert.True((e - a).sqrMagnitude < 1e-6f); }

		static T Child<T>(Transform parent) where T : MonoBehaviour { return Inactive("child", parent).AddComponent<T>(); }

		[Fact]
		public void DontDestroyOnLoadSurvivesANewScene()
		{
			var kept = new GameObject("kept");
			kept.AddComponent<DontDestroyOnLoad>();
			var other = new GameObject("other");
			Player.NewScene();
			Assert.True(other == null);
			Assert.False(kept == null);
			// The kept object is destroyed by hand because it outlives the new scene.
			UnityEngine.Object.DestroyImmediate(kept);
		}

		[Fact]
		public void RotationsHoldUnderARotatingParent()
		{
			var parent = new GameObject("parent").transform;
			parent.rotation = Quaternion.Euler(new Vector3(0, 30, 0));
			var force = Child<ForceGlobalRotation>(parent);
			force.Rotation = new Vector3(0, 90, 0);
			var keep = Child<KeepGlobalRotation>(parent);
			force.gameObject.SetActive(true);
			keep.gameObject.SetActive(true);
			// Rotating the parent after activation checks both components. The forced one must
			// stay at its configured yaw of 90, and the kept one at the yaw of 30 it had when
			// activated.
			parent.rotation = Quaternion.Euler(new Vector3(10, 45, 0));
			Player.Frame();
			Near(Quaternion.Euler(new Vector3(0, 90, 0)), force.transform.rotation);
			Near(Quaternion.Euler(new Vector3(0, 30, 0)), keep.transform.rotation);
		}

		[Fact]
		public void SimpleLookAtTurnsToItsTarget()
		{
			var look = new GameObject("eye").AddComponent<SimpleLookAt>();
			Player.Frame();
			Near(Quaternion.identity, look.transform.rotation);
			look.Target = new GameObject("target").transform;
			look.Target.position = new Vector3(3, 0, 0);
			Player.Frame();
			// With no target the rotation stays at identity. Once the target is at (3, 0, 0),
			// local forward (0, 0, 1) must point along +X.
			Near(new Vector3(1, 0, 0), look.transform.rotation * new Vector3(0, 0, 1));
		}

		[Theory]
		[InlineData(typeof(KeepGlobalPosition))]
		[InlineData(typeof(Branevia.TechnicalArt.KeepGlobalPosition))]
		public void KeepGlobalPositionCapturesHoldsAndResets(Type type)
		{
			var parent = new GameObject("parent").transform;
			var go = Inactive("child", parent);
			go.transform.localPosition = new Vector3(1, 0, 0);
			// Using dynamic lets both position types run the same test body through their shared
			// member names.
			dynamic keep = go.AddComponent(type);
			go.SetActive(true);
			keep.CaptureGlobalPosNow = true;
			Player.Frame();
			parent.position = new Vector3(0, 5, 0);
			keep.KeepPositionNow = true;
			Player.Frame();
			Near(new Vector3(1, 0, 0), go.transform.position);
			keep.KeepPositionNow = false;
			keep.ResetNow = true;
			Player.Frame();
			// After the parent moves up 5, the captured world position (1, 0, 0) holds. Reset
			// returns the child to its local offset under the moved parent, which gives (1, 5, 0).
			Near(new Vector3(1, 5, 0), go.transform.position);
		}
	}
}
