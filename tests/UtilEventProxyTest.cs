/*
 * Tests EventProxy's static dispatch: frame and focus signals, delayed calls with or without an
 * owner, handing calls to the main thread, and coroutines. Note records each call with the frame
 * count since the test began, so Log reads as name plus frame and shows both order and timing.
 * Dispose restores the time scale some tests change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Branevia.Util;
using UnityEngine;
using Xunit;
using static Branevia.Util.EventProxy;

namespace Branevia.Tests.Util
{
	public class EventProxyTest : SceneTest
	{
		readonly List<string> _log = new List<string>();
		readonly int _start = Time.frameCount;
		string Log => string.Join(" ", _log);

		public EventProxyTest()
		{
			// xunit moves tests between threads: this one runs the player.
			typeof(EventProxy).GetField("_mainThread", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Thread.CurrentThread);
		}

		public override void Dispose()
		{
			Time.timeScale = 1f;
			base.Dispose();
		}

		Action Note(string what) => () => _log.Add(what + (Time.frameCount - _start));

		static void OffMain(Action action)
		{
			var thread = new Thread(action.Invoke);
			thread.Start();
			thread.Join();
		}

		IEnumerator Tick(string what)
		{
			for (;;) { Note(what)(); yield return null; }
		}

		[Fact]
		public void DispatchesFramesAndFocus()
		{
			Assert.True(InstanceExists);
			var signals = new[] { OnUpdate, OnLateUpdate, OnApplicationLostFocus, OnApplicationHasFocus };
			var notes = new[] { Note("u"), Note("l"), Note("f"), Note("h") };
			for (var i = 0; i < 4; i++) signals[i].AddListener(notes[i]);
			Player.Frames(2);
			Player.Focus(false);
			Player.Focus(true);
			for (var i = 0; i < 4; i++) signals[i].RemoveListener(notes[i]);
			Assert.Equal("u1 l1 u2 l2 f2 h2", Log);
		}

		[Fact]
		public void InvokesLaterWithAndWithoutOwner()
		{
			var owner = new GameObject().AddComponent<Owner>();
			var gone = new GameObject().AddComponent<Owner>();
			Time.timeScale = 0.5f;
			InvokeNextFrame(Note("next"));
			InvokeNextFrame(owner, Note("oNext"));
			InvokeAtEndOfFrame(Note("end"));
			InvokeAtEndOfFrame(owner, Note("oEnd"));
			InvokeLater(0.9f, Note("scaled"));
			InvokeLater(owner, 0.45f, Note("oScaled"));
			InvokeLater(0.9f, Note("unscaled"), true);
			InvokeLater(gone, 0.45f, Note("gone"));
			gone.gameObject.SetActive(false);
			Player.Frames(8, 0.25f);
			// At scale 0.5 with 0.25 s frames, scaled time grows 0.125 per frame: 0.45 is passed
			// on frame 4 and 0.9 on frame 8, unscaled 0.9 on frame 4; gone's owner is inactive, so
			// it never runs.
			Assert.Equal("next1 oNext1 end1 oEnd1 oScaled4 unscaled4 scaled8", Log);
		}

		[Fact]
		public void InvokesInMainThread()
		{
			InvokeInMainThread(Note("now"));
			InvokeInMainThread(Note("forced"), true);
			OffMain(() => InvokeInMainThread(Note("t")));
			OffMain(() => InvokeNextFrame(Note("tNext")));
			OffMain(() => InvokeAtEndOfFrame(Note("tEnd")));
			OffMain(() => InvokeLater(0.45f, Note("tLater")));
			Action again = null;
			// again queues itself with the force flag while fewer than nine entries are logged,
			// giving one run per frame.
			again = () => { Note("again")(); if (_log.Count < 9) InvokeInMainThread(again, true); };
			InvokeInMainThread(again, true);
			Player.Frames(3, 0.25f);
			Assert.Equal("now0 forced1 t1 tNext1 again1 tEnd1 again2 again3 tLater3", Log);
		}

		[Fact]
		public void StartsStopsAndWaitsInCoroutines()
		{
			OffMain(() => StartCoroutine(() => Tick("a")));
			Exception thrown = null;
			// Starting from another thread works with a factory, while passing an IEnumerator off
			// the main thread throws.
			OffMain(() => thrown = Record.Exception(() => StartCoroutine(Tick("x"))));
			Assert.NotNull(thrown);
			Player.Frame();
			var b = StartCoroutine(Tick("b"));
			Player.Frame();
			StopCoroutine(b);
			Player.Frame();
			StopAllCoroutines();
			Player.Frame();
			Assert.Equal("a1 b1 a2 b2 a3", Log);

			// With time scale 0, WaitForRealSeconds(1) still ends: 0.75 s of real frame time is
			// not enough, 1.5 s is.
			Time.timeScale = 0f;
			StartCoroutine(() => Waiting());
			Player.Frames(3, 0.25f);
			Assert.Equal(5, _log.Count);
			Player.Frames(3, 0.25f);
			Assert.Equal("waited", _log[5]);
		}

		IEnumerator Waiting()
		{
			yield return WaitForRealSeconds(1f);
			_log.Add("waited");
		}

		class Owner : MonoBehaviour { }
	}
}
