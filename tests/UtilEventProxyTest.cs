using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Branevia.Util;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.Util
{
	public class EventProxyTest : SceneTest
	{
		readonly List<string> _log = new List<string>();
		readonly int _start = Time.frameCount;

		public EventProxyTest()
		{
			// xunit moves tests between pool threads: the player runs on this one here.
			typeof(EventProxy).GetField("_mainThread", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Thread.CurrentThread);
		}

		public override void Dispose()
		{
			Time.timeScale = 1f;
			base.Dispose();
		}

		Action Note(string what) { return () => _log.Add(what + (Time.frameCount - _start)); }

		string Log { get { return string.Join(",", _log); } }

		static void OffMain(Action action)
		{
			var thread = new Thread(() => action());
			thread.Start();
			thread.Join();
		}

		IEnumerator Tick(string what)
		{
			while (true)
			{
				Note(what)();
				yield return null;
			}
		}

		[Fact]
		public void DispatchesFramesAndFocus()
		{
			Assert.True(EventProxy.InstanceExists);
			Action u = Note("u"), l = Note("l"), h = Note("h"), f = Note("f");
			EventProxy.OnUpdate.AddListener(u);
			EventProxy.OnLateUpdate.AddListener(l);
			EventProxy.OnApplicationHasFocus.AddListener(h);
			EventProxy.OnApplicationLostFocus.AddListener(f);
			Player.Frames(2);
			Player.Focus(false);
			Player.Focus(true);
			EventProxy.OnUpdate.RemoveListener(u);
			EventProxy.OnLateUpdate.RemoveListener(l);
			EventProxy.OnApplicationHasFocus.RemoveListener(h);
			EventProxy.OnApplicationLostFocus.RemoveListener(f);
			Assert.Equal("u1,l1,u2,l2,f2,h2", Log);
		}

		[Fact]
		public void InvokesLaterWithAndWithoutOwner()
		{
			var owner = new GameObject("Owner").AddComponent<Owner>();
			var gone = new GameObject("Gone").AddComponent<Owner>();
			Time.timeScale = 0.5f;
			EventProxy.InvokeNextFrame(Note("next"));
			EventProxy.InvokeNextFrame(owner, Note("ownerNext"));
			EventProxy.InvokeAtEndOfFrame(Note("end"));
			EventProxy.InvokeAtEndOfFrame(owner, Note("ownerEnd"));
			EventProxy.InvokeLater(1f, Note("scaled"));
			EventProxy.InvokeLater(owner, 0.5f, Note("ownerScaled"));
			EventProxy.InvokeLater(1f, Note("unscaled"), true);
			EventProxy.InvokeLater(gone, 0.5f, Note("gone"));
			gone.gameObject.SetActive(false);
			Player.Frames(8, 0.25f);
			Assert.Equal("next1,ownerNext1,end1,ownerEnd1,ownerScaled4,unscaled4,scaled8", Log);
		}

		[Fact]
		public void InvokesInMainThread()
		{
			EventProxy.InvokeInMainThread(Note("now"));
			EventProxy.InvokeInMainThread(Note("forced"), true);
			OffMain(() => EventProxy.InvokeInMainThread(Note("thread")));
			OffMain(() => EventProxy.InvokeNextFrame(Note("threadNext")));
			OffMain(() => EventProxy.InvokeAtEndOfFrame(Note("threadEnd")));
			OffMain(() => EventProxy.InvokeLater(0.5f, Note("threadLater")));
			Action again = null;
			again = () => { Note("again")(); if (_log.Count < 9) EventProxy.InvokeInMainThread(again, true); };
			EventProxy.InvokeInMainThread(again, true);
			Player.Frames(3, 0.25f);
			Assert.Equal("now0,forced1,thread1,threadNext1,again1,threadEnd1,again2,again3,threadLater3", Log);
		}

		[Fact]
		public void StartsAndStopsCoroutines()
		{
			OffMain(() => EventProxy.StartCoroutine(() => Tick("a")));
			Exception thrown = null;
			OffMain(() => { try { EventProxy.StartCoroutine(Tick("x")); } catch (Exception e) { thrown = e; } });
			Assert.NotNull(thrown);
			Player.Frame();
			var b = EventProxy.StartCoroutine(Tick("b"));
			Player.Frame();
			EventProxy.StopCoroutine(b);
			Player.Frame();
			EventProxy.StopAllCoroutines();
			Player.Frame();
			Assert.Equal("a1,b1,a2,b2,a3", Log);
		}

		[Fact]
		public void WaitsForRealSeconds()
		{
			Player.Frame(0.25f);
			Time.timeScale = 0f;
			EventProxy.StartCoroutine(() => Wait());
			Player.Frames(3, 0.25f);
			Assert.Empty(_log);
			Player.Frames(2, 0.25f);
			Assert.Single(_log);
		}

		IEnumerator Wait()
		{
			yield return EventProxy.WaitForRealSeconds(1f);
			_log.Add("waited");
		}

		class Owner : MonoBehaviour { }
	}
}
