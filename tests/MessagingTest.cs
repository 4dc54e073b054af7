/*
 * Tests a static message router that calls listeners by message value and by listener signature.
 * It also tests components that raise messages by name, on collision or trigger callbacks, from a
 * GUI, or that set animator parameters when a message arrives. Hear registers a listener that
 * records the message, plus the parameter when there is one, in _heard, and queues its removal in
 * _undo. Dispose runs those removals before the base cleanup so listeners do not stay on the
 * static router into other tests.
 */
using System;
using System.Collections.Generic;
using Branevia.Messaging;
using Branevia.Messaging.Animation;
using Branevia.Messaging.Animation.Test;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Messaging;

public class MessagingTest : SceneTest
{
	readonly List<string> _heard = new List<string>();
	readonly List<Action> _undo = new List<Action>();

	void Hear<TM>(TM m)
	{
		// Appending an empty string formats any message type as text, and enums come out as their
		// names.
		Action<TM> a = x => _heard.Add(x + "");
		MessageRouter.AddListener(m, a);
		_undo.Add(() => MessageRouter.RemoveListener(m, a));
	}

	void Hear<TM, TP>(TM m)
	{
		Action<TM, TP> a = (x, p) => _heard.Add(x + ":" + p);
		MessageRouter.AddListener(m, a);
		_undo.Add(() => MessageRouter.RemoveListener(m, a));
	}

	public override void Dispose()
	{
		_undo.ForEach(u => u());
		base.Dispose();
	}

	[Fact]
	public void RouterCallsListenersOfValueAndForm()
	{
		Action<string> first = x => _heard.Add("first");
		MessageRouter.AddListener("a", first);
		Hear("a");
		Hear<string, int>("a");
		Hear("b");
		// Trace: "a" reaches first and the plain listener, giving "first" and "a". Raising "a"
		// with 2 adds "a:2". The string parameter and "c" match no listener. After both removals
		// only the plain "a" listener remains, so the last two raises add just "a".
		MessageRouter.RaiseMessage("a");
		MessageRouter.RaiseMessage("a", 2);
		MessageRouter.RaiseMessage("a", "s");
		MessageRouter.RaiseMessage("c");
		MessageRouter.RemoveListener("a", first);
		// _undo[1] removes the string, int listener, because _undo[0] belongs to the first
		// Hear("a").
		_undo[1]();
		MessageRouter.RaiseMessage("a");
		MessageRouter.RaiseMessage("a", 2);
		Assert.Equal(new[] { "first", "a", "a:2", "a" }, _heard);
	}

	[Fact]
	public void NameDispatchSendsEntryOfEachMatchingName()
	{
		var go = Inactive("d");
		var d = go.AddComponent<StringMessageDispatcher>();
		d.MessageNames.AddRange(new[] { "Jump", "Duck", "JUMP" });
		foreach (var m in new[] { "up", "down", "again" })
			d.MessagesToSend.Add(new StringMessageInfo { MessageToSend = m });
		go.SetActive(true);
		Hear("up"); Hear("down"); Hear("again"); Hear("jump");
		// The base-type reference selects the by-name dispatch. "jump" matches "Jump" and "JUMP"
		// regardless of case, which sends entries 0 and 2 ("up" and "again"), while "Crawl"
		// matches nothing. The call on the concrete type then raises "jump" itself.
		BaseMessageDispatcher<StringMessageInfo> byName = d;
		byName.DispatchMessage("jump");
		byName.DispatchMessage("Crawl");
		d.DispatchMessage("jump");
		Assert.Equal(new[] { "up", "again", "jump" }, _heard);
	}

	[Fact]
	public void NameDispatchWithParam()
	{
		var t = Inactive("t").AddComponent<TestEnumMessageDispatcher>();
		t.MessageNames.Add("b");
		t.MessagesToSend.Add(new MessageInfoWithParam<TestEnum, int> { MessageToSend = TestEnum.MessageB, Param = 4 });
		t.gameObject.SetActive(true);
		Hear(TestEnum.MessageB);
		Hear<TestEnum, int>(TestEnum.MessageB);
		// "B" matches the name "b" and sends entry 0 with its parameter 4. The enum call sends
		// without a parameter, and the last call sends 5.
		t.DispatchMessage("B");
		t.DispatchMessage(TestEnum.MessageB);
		t.DispatchMessageWithParam(TestEnum.MessageB, 5);
		Assert.Equal(new[] { "MessageB:4", "MessageB", "MessageB:5" }, _heard);
	}

	/// <summary>
	/// Each of the four collision and trigger callbacks is called once, in the order enter and exit
	/// for collisions, then enter and exit for triggers.
	/// </summary>
	static void Hit<T>(BaseMessageDispatcherOnCollision<T> c, GameObject other) where T : BaseMessageInfo
	{
		var collider = other.AddComponent<Collider>();
		c.OnCollisionEnter(new Collision(other));
		c.OnCollisionExit(new Collision(other));
		c.OnTriggerEnter(collider);
		c.OnTriggerExit(collider);
	}

	[Fact]
	public void CollisionCallbacksSendTheirMessages()
	{
		var go = Inactive("c");
		var c = go.AddComponent<StringMessageDispatcherOnCollisionWithIntParam>();
		// Only layer 8 is in the mask, matching the layer of the object used in Hit.
		c.CollisionLayerMask = 1 << 8;
		var infos = new[] { c.MessageOnCollisionEnter, c.MessageOnCollisionExit, c.MessageOnTriggerEnter, c.MessageOnTriggerExit };
		for (var i = 0; i < 4; i++)
		{
			infos[i].DispatchMessage = true;
			infos[i].MessageToSend = "m" + i;
			infos[i].Param = i;
			Hear<string, int>("m" + i);
		}
		go.SetActive(true);
		Hit(c, new GameObject("o") { layer = 8 });
		Assert.Equal(new[] { "m0:0", "m1:1", "m2:2", "m3:3" }, _heard);
	}

	[Fact]
	public void CollisionSendsOnlyWhenFlaggedAndInLayerMask()
	{
		var go = Inactive("c");
		var c = go.AddComponent<StringMessageDispatcherOnCollision>();
		c.CollisionLayerMask = (1 << 3) | (1 << 9);
		c.MessageOnCollisionEnter.DispatchMessage = c.MessageOnTriggerExit.DispatchMessage = true;
		go.SetActive(true);
		// The flagged entries are given no message name, and the test expects them to reach a
		// listener on the empty string.
		Hear("");
		Hit(c, new GameObject("o") { layer = 9 });
		Assert.Equal(2, _heard.Count);
		// Layer 0 and layer 8 are outside the mask of layers 3 and 9, so neither object sends
		// anything.
		Hit(c, new GameObject("default"));
		Hit(c, new GameObject("o") { layer = 8 });
		Assert.Equal(2, _heard.Count);
	}

	/// <summary>
	/// Adds one parameter per parameter type, named after the type, and then activates the object.
	/// </summary>
	static Animator Activate(GameObject go)
	{
		var animator = go.GetComponent<Animator>();
		foreach (AnimatorControllerParameterType p in Enum.GetValues(typeof(AnimatorControllerParameterType)))
			animator.AddParameter(p.ToString(), p);
		go.SetActive(true);
		return animator;
	}

	[Fact]
	public void SettersWriteTheirParameterOnTheirMessage()
	{
		var go = Inactive("a");
		var b = go.AddComponent<SetAnimatorBoolOnStringMessage>();
		var f = go.AddComponent<SetAnimatorFloatOnStringMessage>();
		var i = go.AddComponent<SetAnimatorIntOnStringMessage>();
		var t = go.AddComponent<SetAnimatorTriggerOnStringMessage>();
		b.Message = f.Message = i.Message = t.Message = "go";
		b.ParameterToSet = "Bool"; b.ValueToSet = true;
		f.ParameterToSet = "Float"; f.ValueToSet = 2.5f;
		i.ParameterToSet = "Int"; i.ValueToSet = 3; i.GetValueFromMessage = true;
		t.ParameterToSet = "Trigger";
		var animator = Activate(go);
		// The plain message sets the bool, the float 2.5 and the trigger. The message with 7 sets
		// the int because the int setter reads its value from the message. The float 9 message is
		// expected to leave the int at 7.
		MessageRouter.RaiseMessage("go");
		MessageRouter.RaiseMessage("go", 7);
		MessageRouter.RaiseMessage("go", 9f);
		Assert.True(animator.GetBool("Bool") && animator.GetBool("Trigger"));
		Assert.Equal(2.5f, animator.GetFloat("Float"));
		Assert.Equal(7, animator.GetInteger("Int"));
		// A disabled setter is expected to ignore later messages.
		b.enabled = false;
		animator.SetBool("Bool", false);
		MessageRouter.RaiseMessage("go");
		Assert.False(animator.GetBool("Bool"));
	}

	[Fact]
	public void GuiSendsTypedNumberOnClick()
	{
		var gui = Inactive("gui").AddComponent<TestEnumMessageGui>();
		gui.MessageToSend = TestEnum.MessageC;
		var go = Inactive("a");
		var setter = go.AddComponent<SetAnimatorIntOnTestEnumMessage>();
		setter.Message = TestEnum.MessageC;
		setter.ParameterToSet = "Int";
		setter.GetValueFromMessage = true;
		var animator = Activate(go);
		gui.gameObject.SetActive(true);
		GUI.Type("42");
		Player.Frame();
		// Typing the number alone sends nothing. The click sends it as the message parameter, and
		// the int setter picks it up.
		Assert.Equal(0, animator.GetInteger("Int"));
		GUI.Click("Send message");
		Player.Frame();
		Assert.Equal(42, animator.GetInteger("Int"));
	}
}
