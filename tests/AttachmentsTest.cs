/*
 * Tests an attachment system that parents a root object, by one of its typed points, onto a
 * matching slot under a target body. The small subclasses close the generic bases over Kind as the
 * slot type and Loc as the location. Sword builds an inactive root with a grip point and a mesh
 * for each kind, plus a "glow" child meant to show only in Back slots. AddSlot puts slots under
 * the body that Sword creates, so Sword has to run first.
 */
using Branevia.Attachments;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Attachments
{
	public enum Kind { Hand, Back }
	public enum Loc { Left, Right }
	/// <summary>
	/// Counting OnAttachmentAttached calls lets a test check that the hook fired exactly once.
	/// </summary>
	public class Root : BaseAttachmentRoot<Kind, Loc> { public int Attached; protected override void OnAttachmentAttached() { Attached++; } }
	public class Point : BaseAttachmentPoint<Kind> { }
	public class Slot : BaseAttachmentSlot<Kind, Loc> { }
	public class OnlyIn : BaseAttachmentEnableInSlots<Kind> { }

	public class AttachmentsTest : SceneTest
	{
		Transform body;

		Slot AddSlot(Kind kind, Loc loc, float x)
		{
			var s = new GameObject("slot").AddComponent<Slot>();
			s.SlotType = kind;
			s.Location = loc;
			s.transform.SetParent(body, false);
			s.transform.localPosition = new Vector3(x, 0, 0);
			return s;
		}

		/// <summary>
		/// Children are added as a grip then a mesh for each kind, then the glow last. With one
		/// kind the indexes are 0 grip, 1 mesh and 2 glow, and with two kinds the glow is at index
		/// 4.
		/// </summary>
		Root Sword(params Kind[] points)
		{
			body = new GameObject("body").transform;
			body.position = new Vector3(5, 0, 0);
			var go = Inactive("sword");
			var root = go.AddComponent<Root>();
			root.TargetRoot = body;
			foreach (var kind in points)
			{
				var p = Inactive("grip", go.transform).AddComponent<Point>();
				p.SlotType = kind;
				// The grip is offset from the root, so a match of grip and slot positions shows
				// that the point, not the root, was aligned.
				p.transform.localPosition = new Vector3(0, 0.2f, 0);
				p.AttachmentMeshes.Add(Inactive("mesh", go.transform));
			}
			Inactive("glow", go.transform).AddComponent<OnlyIn>().EnableInSlotTypes.Add(Kind.Back);
			return root;
		}

		[Fact]
		public void AttachOnStartPutsThePointOnTheSlot()
		{
			var root = Sword(Kind.Hand);
			var slot = AddSlot(Kind.Hand, Loc.Left, 1);
			root.AttachOnStart = true;
			root.gameObject.SetActive(true);
			Player.Frame();
			// The root is not attached after the first frame, but after two more it sits under a
			// new "pivot" object that is a child of the slot.
			Assert.Null(root.transform.parent);
			Player.Frames(2);
			Assert.Equal("pivot", root.transform.parent.name);
			Assert.Same(slot.transform, root.transform.parent.parent);
			Assert.True((slot.transform.position - root.transform.GetChild(0).position).sqrMagnitude < 1e-6f);
			// The mesh of the used point is active, and the glow is off because this is a Hand
			// slot.
			Assert.True(root.transform.GetChild(1).gameObject.activeSelf);
			Assert.False(root.transform.GetChild(2).gameObject.activeSelf);
			Assert.Equal(1, root.Attached);
		}

		[Fact]
		public void ReattachReplacesThePivotDetachDropsIt()
		{
			var root = Sword(Kind.Hand, Kind.Back);
			AddSlot(Kind.Hand, Loc.Left, 1);
			var back = AddSlot(Kind.Back, Loc.Right, -1);
			var glow = root.transform.GetChild(4).gameObject;
			root.gameObject.SetActive(true);
			root.DoAttachNow = true;
			Player.Frame();
			var first = root.transform.parent;
			Assert.False(glow.activeSelf);
			root.TargetLocation = Loc.Right;
			root.DoAttachNow = true;
			Player.Frame();
			// The first pivot has been destroyed. A destroyed Unity object only equals null
			// through the overloaded ==, which is why == is used here rather than Assert.Null.
			Assert.True(first == null);
			Assert.Same(back.transform, root.transform.parent.parent);
			Assert.True(glow.activeSelf);
			root.DoUnattachNow = true;
			var pivot = root.transform.parent;
			Player.Frame();
			Assert.Null(root.transform.parent);
			Assert.True(pivot == null);
		}

		[Fact]
		public void PicksAFreeSlotOrFails()
		{
			var root = Sword(Kind.Hand);
			root.gameObject.SetActive(true);
			AddSlot(Kind.Back, Loc.Right, 0);
			// There is only a Back slot, so attaching at the Left location fails. The two failed
			// calls together produce a single log line.
			Assert.False(root.Attach(body, true));
			Assert.False(root.Attach(body));
			Assert.Single(Logs);
			Assert.Contains("Slot Left not found", Logs[0]);
			var taken = AddSlot(Kind.Hand, Loc.Left, 0);
			// A slot that already holds another Root counts as taken, so attaching fails with a
			// different message.
			new GameObject("other").AddComponent<Root>().transform.SetParent(taken.transform);
			Assert.False(root.Attach(body, true));
			Assert.False(root.Attach(body));
			Assert.Equal(2, Logs.Count);
			Assert.Contains("No active slots of type Left", Logs[1]);
			var free = AddSlot(Kind.Hand, Loc.Left, 0);
			// Repeated attaches keep choosing the free slot, even though this root now occupies
			// it.
			for (var i = 0; i < 8; i++)
			{
				Assert.True(root.Attach(body));
				Assert.Same(free.transform, root.transform.parent.parent);
			}
			// The Right location only has a Back slot, and this sword has no Back point.
			root.TargetLocation = Loc.Right;
			Assert.False(root.Attach(body, true));
			Assert.Equal(3, Logs.Count);
			Assert.Contains("Attachment point not found in attachment for slot type: Back", Logs[2]);
		}
	}
}
