/*
 * Tests a state-machine behaviour that forwards animator state callbacks to components on the
 * animated object and, when flagged, to its children and parents. They also test a helper that
 * saves and restores animator states and parameters. Recorder logs its object name and the
 * callback kind, and Heard turns the captured log back into the list of object names for one kind.
 * The restore tests share the animator and pushed fields. Pushed fills them by building a
 * two-layer animator, setting a known state, pushing it, and then changing every value so that a
 * pop has something to undo.
 */
using System;
using System.Linq;
using Branevia.Animation;
using Branevia.Animation.Test;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Animation;

public class Recorder : MonoBehaviour, IAnimatorStateEnterHandler, IAnimatorStateExitHandler,
	IAnimatorStateUpdateHandler, IAnimatorStateMoveHandler, IAnimatorStateIKHandler
{
	/// <summary>
	/// Each line reads "name kind". Heard takes the word after the log prefix as the name, so
	/// object names used with Recorder must not contain spaces.
	/// </summary>
	void Log(string kind) { Debug.Log(name + " " + kind); }
	public void OnStateEnter(Animator a, AnimatorStateInfo s, int l) { Log("Enter"); }
	public void OnStateExit(Animator a, AnimatorStateInfo s, int l) { Log("Exit"); }
	public void OnStateUpdate(Animator a, AnimatorStateInfo s, int l) { Log("Update"); }
	public void OnStateMove(Animator a, AnimatorStateInfo s, int l) { Log("Move"); }
	public void OnStateIK(Animator a, AnimatorStateInfo s, int l) { Log("IK"); }
}

public class AnimationTest : SceneTest
{
	/// <summary>
	/// A captured line looks like "Log: Anim Update". The filter keeps lines ending in " Update",
	/// and word 1 of the split is the object name, here "Anim".
	/// </summary>
	string[] Heard(string kind) => Logs.Where(l => l.EndsWith(" " + kind)).Select(l => l.Split(' ')[1]).ToArray();

	[Fact]
	public void DispatcherTestLogsEnterAndExit()
	{
		var character = Inactive("Character");
		var animator = character.AddComponent<Animator>();
		// CallInChildren is set on both states so the Hand child hears the enter and exit
		// callbacks as well.
		animator.AddState("ClipA").AddStateMachineBehaviour<StateMachineEventDispatcher>().CallInChildren = true;
		animator.AddState("ClipB").AddStateMachineBehaviour<StateMachineEventDispatcher>().CallInChildren = true;
		character.AddComponent<StateMachineEventDispatcherTest>();
		Inactive("Hand", character.transform).AddComponent<StateMachineEventDispatcherTest>();
		character.SetActive(true);
		Player.Frame();
		animator.Play(Animator.StringToHash("ClipB"), 0, 0);
		Player.Frame();
		// Each "Kind Object Letter" triple expands to a full log line. For example, "Exit Hand A"
		// becomes "Log: [StateMachineEventDispatcherTest] OnStateExit called on Hand for state
		// ClipA". For each event the Character line comes before the Hand line, and both exits
		// come before the enters of ClipB.
		var expected = "Enter Character A,Enter Hand A,Exit Character A,Exit Hand A,Enter Character B,Enter Hand B"
			.Split(',').Select(e => e.Split(' '))
			.Select(e => "Log: [StateMachineEventDispatcherTest] OnState" + e[0] + " called on " + e[1] + " for state Clip" + e[2]);
		Assert.Equal(expected, Logs);
	}

	[Fact]
	public void DispatcherReachesOwnChildrenAndParentsOnce()
	{
		var grand = Inactive("Grand");
		var parent = Inactive("Parent", grand.transform);
		var go = Inactive("Anim", parent.transform);
		Inactive("Child", go.transform);
		// Hidden is never activated, yet it is expected to hear callbacks once children are
		// enabled, so inactive children are reached too.
		Inactive("Hidden", go.transform);
		// Passing true includes inactive objects, so every object in the hierarchy gets a
		// Recorder.
		foreach (var r in grand.GetComponentsInChildren<Transform>(true))
			r.gameObject.AddComponent<Recorder>();
		var animator = go.AddComponent<Animator>();
		var d = animator.AddState("S").AddStateMachineBehaviour<StateMachineEventDispatcher>();
		animator.AddState("T");
		foreach (var t in new[] { grand, parent, go, go.transform.GetChild(0).gameObject })
			t.SetActive(true);
		Player.Frame();
		// Both flags are still false, so only the animator's own object hears, in the order Enter,
		// Update, Move, IK. Substring(5) strips the "Log: " prefix.
		Assert.Equal(new[] { "Anim Enter", "Anim Update", "Anim Move", "Anim IK" }, Logs.Select(l => l.Substring(5)));
		Logs.Clear();
		d.CallInChildren = d.CallInParents = true;
		Player.Frame();
		// The expected order is the object itself, then its children, then its parents from the
		// nearest outward.
		var all = new[] { "Anim", "Child", "Hidden", "Parent", "Grand" };
		Assert.Equal(all, Heard("Update"));
		Assert.Equal(all, Heard("Move"));
		Assert.Equal(all, Heard("IK"));
		Logs.Clear();
		// With only parents left on, the exit caused by switching to T reaches Anim, Parent and
		// Grand but not the children.
		d.CallInChildren = false;
		animator.Play(Animator.StringToHash("T"), 0, 0);
		Player.Frame();
		Assert.Equal(new[] { "Anim", "Parent", "Grand" }, Heard("Exit"));
	}

	Animator animator;
	string pushed;

	/// <summary>
	/// States A and B are on layer 0 and C and D on layer 1. One parameter is added per parameter
	/// type and named after it, which gives the Int, Float, Bool and Trigger names that Set and
	/// State use.
	/// </summary>
	AnimatorStatePreserver Pushed()
	{
		var go = Inactive("a");
		animator = go.AddComponent<Animator>();
		animator.AddState("A"); animator.AddState("B");
		animator.AddState("C", 1); animator.AddState("D", 1);
		foreach (AnimatorControllerParameterType t in Enum.GetValues(typeof(AnimatorControllerParameterType)))
			animator.AddParameter(t.ToString(), t);
		go.SetActive(true);
		Set("B", "D", 4, true);
		pushed = State();
		var preserver = new AnimatorStatePreserver(animator);
		preserver.PushAnimatorState();
		// Changing to A and C with 9 makes every value in the recorded string differ from the
		// pushed one.
		Set("A", "C", 9, false);
		return preserver;
	}

	/// <summary>
	/// Both states start at normalized time 0, and then i frames run, so 4 frames and 9 frames
	/// leave different normalized times. The float is i / 2, giving 2 for 4 and 4.5 for 9.
	/// </summary>
	void Set(string s0, string s1, int i, bool b)
	{
		animator.Play(Animator.StringToHash(s0), 0, 0);
		animator.Play(Animator.StringToHash(s1), 1, 0);
		animator.SetInteger("Int", i);
		animator.SetFloat("Float", i / 2f);
		animator.SetBool("Bool", b);
		Player.Frames(i);
	}

	/// <summary>
	/// Joining both layers' hashes and times with all four parameters lets a single string
	/// comparison check the whole restore.
	/// </summary>
	string State()
	{
		var a = animator.GetCurrentAnimatorStateInfo(0);
		var b = animator.GetCurrentAnimatorStateInfo(1);
		return string.Join(" ", a.fullPathHash, a.normalizedTime, b.fullPathHash, b.normalizedTime,
			animator.GetInteger("Int"), animator.GetFloat("Float"), animator.GetBool("Bool"), animator.GetBool("Trigger"));
	}

	[Fact]
	public void PopRestoresPushedStatesAndParameters()
	{
		var preserver = Pushed();
		// The trigger was unset at push time, so the pop must clear it. The empty log shows that a
		// normal pop raises no warning.
		animator.SetTrigger("Trigger");
		preserver.PopAnimatorState();
		Assert.Equal(pushed, State());
		Assert.Empty(Logs);
	}

	[Fact]
	public void SecondPushAndEmptyPopWarnAndChangeNothing()
	{
		var preserver = Pushed();
		// A second push while one is held must not overwrite it, because the following pop is
		// expected to return to B and D rather than A and C.
		preserver.PushAnimatorState();
		preserver.PopAnimatorState();
		Assert.Equal(pushed, State());
		Set("A", "C", 9, false);
		var now = State();
		// With nothing left pushed, this pop must leave the current state unchanged.
		preserver.PopAnimatorState();
		Assert.Equal(now, State());
		Assert.Equal(2, Logs.Count(l => l.StartsWith("Warning: AnimatorStatePreserver::")));
	}
}
