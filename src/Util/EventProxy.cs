/*
 * Static front for a hidden, persistent MonoBehaviour, created before the first scene loads, that
 * runs coroutines, delayed actions and per-frame signals. Calls made on the main thread start
 * coroutines directly. Calls from other threads are queued under locks and drained by the
 * behaviour's Update, or by LateUpdate for end-of-frame work. The behaviour also dispatches
 * OnUpdate, OnLateUpdate and the focus signals. All thread checks compare against the thread
 * recorded at initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using UnityEngine;
using Branevia.Messaging;

namespace Branevia.Util
{
	public static class EventProxy
	{
		private static readonly Stack<InvokeLaterEntry> _entryPool = new Stack<InvokeLaterEntry>();
		private static readonly Queue<InvokeLaterEntry> _mainThreadQueue = new Queue<InvokeLaterEntry>();
		private static readonly Queue<InvokeLaterEntry> _mainThreadEndOfFrameQueue = new Queue<InvokeLaterEntry>();
		private static readonly Queue<CoroutineDelegate> _coroutineQueue = new Queue<CoroutineDelegate>();

		public delegate IEnumerator CoroutineDelegate();

		public static readonly Signal OnUpdate = new Signal();
		public static readonly Signal OnLateUpdate = new Signal();

		public static readonly Signal OnApplicationHasFocus = new Signal();
		public static readonly Signal OnApplicationLostFocus = new Signal();

		private static EventProxyBehaviour _instance;
		private static Thread _mainThread;
		private static readonly WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

		private class InvokeLaterEntry
		{
			public MonoBehaviour Owner;
			public object YieldInstruction;
			public Action Command;
		}

		private class EventProxyBehaviour : MonoBehaviour
		{
			private void Update()
			{
				lock (_mainThreadQueue)
				{
					// Counting down from the starting count runs only entries already queued. The
					// lock is re-entrant on this thread, so entries that a command enqueues wait
					// for a later Update.
					for (var count = _mainThreadQueue.Count; count > 0; count--)
					{
						InvokeLaterEntry entry = _mainThreadQueue.Dequeue();
						if (entry.YieldInstruction == null)
						{
							entry.Command();
						}
						else
						{
							// Entries with a yield instruction become coroutines on their
							// requesting owner here, because they could not be started from the
							// posting thread.
							entry.Owner.StartCoroutine(InvokeLaterRoutine(entry.YieldInstruction, entry.Command));
						}
					}
				}

				lock (_coroutineQueue)
				{
					while (_coroutineQueue.Count > 0)
					{
						// Each queued delegate is invoked on the main thread to create its
						// enumerator, which is then started on this behaviour.
						StartCoroutine(_coroutineQueue.Dequeue()());
					}
				}

				OnUpdate.Dispatch();
			}

			private void LateUpdate()
			{
				lock (_mainThreadEndOfFrameQueue)
				{
					// End-of-frame entries posted from other threads run their command directly in
					// LateUpdate, not through a WaitForEndOfFrame coroutine.
					while (_mainThreadEndOfFrameQueue.Count > 0)
					{
						InvokeLaterEntry entry = _mainThreadEndOfFrameQueue.Dequeue();
						entry.Command();
					}
				}
				
				OnLateUpdate.Dispatch();
			}

            [UsedImplicitly]
			public void OnApplicationFocus(bool hasFocus)
			{
				if (hasFocus)
				{
					OnApplicationHasFocus.Dispatch();
				}
				else
				{
					OnApplicationLostFocus.Dispatch();
				}
			}
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void InitializeInstance()
		{
			// BeforeSceneLoad creates the host before scene objects wake. DontDestroyOnLoad keeps
			// it and its coroutines alive across scene loads.
			_instance = new GameObject("EventProxy").AddComponent<EventProxyBehaviour>();
			UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
			_mainThread = Thread.CurrentThread;
		}

		public static bool InstanceExists
		{
			get { return _instance != null; }
		}

        [Obsolete("Use StartCoroutine instead")]
		public static Coroutine Invoke(CoroutineDelegate coroutine)
		{
			return StartCoroutine(coroutine());
		}

		public static void StartCoroutine(CoroutineDelegate coroutine)
		{
			// Off the main thread the delegate itself is queued, so Update creates the enumerator
			// later on the main thread.
			if (Thread.CurrentThread == _mainThread)
			{
				StartCoroutine(coroutine());
			}
			else
			{
				lock (_coroutineQueue)
				{
					_coroutineQueue.Enqueue(coroutine);
				}
			}
		}

		public static Coroutine StartCoroutine(IEnumerator coroutine)
		{
			if (Thread.CurrentThread != _mainThread)
			{
				throw new Exception("StartCoroutine with IEnumerator argument can only be called from the main thread");
			}
			return _instance.StartCoroutine(coroutine);
		}

		public static void StopCoroutine(Coroutine coroutine)
		{
			_instance.StopCoroutine(coroutine);
		}

		public static void StopAllCoroutines()
		{
			_instance.StopAllCoroutines();
		}

		public static Coroutine InvokeNextFrame(Action command)
		{
			return InvokeNextFrame(_instance, command);
		}

		public static Coroutine InvokeNextFrame(MonoBehaviour owner, Action command)
		{
			return InvokeLater(owner, null, command);
		}

		public static Coroutine InvokeAtEndOfFrame(Action command)
		{
			return InvokeAtEndOfFrame(_instance, command);
		}

		public static Coroutine InvokeAtEndOfFrame(MonoBehaviour owner, Action command)
		{
			// _waitForEndOfFrame is one shared instance. InvokeInMainThread compares against it by
			// reference to send end-of-frame work to the LateUpdate queue.
			return InvokeLater(owner, _waitForEndOfFrame, command);
		}

		public static Coroutine InvokeLater(MonoBehaviour owner, float time, Action command)
		{
			return InvokeLater(owner, new WaitForSeconds(time), command);
		}

		public static Coroutine InvokeLater(float time, Action command, bool ignoreTimeScale = false)
		{
			if (ignoreTimeScale)
			{
				return InvokeLater(new WaitForSecondsRealtime(time), command);
			}
			else
			{
				return InvokeLater(new WaitForSeconds(time), command);
			}
		}

		public static Coroutine InvokeLater(object yieldInstruction, Action command)
		{
			return InvokeLater(_instance, yieldInstruction, command);
		}

		public static Coroutine InvokeLater(MonoBehaviour owner, object yieldInstruction, Action command)
		{
			// On the main thread the coroutine is returned. From any other thread the request is
			// queued and null is returned, so callers get nothing to stop.
			if (Thread.CurrentThread == _mainThread)
			{
				return owner.StartCoroutine(InvokeLaterRoutine(yieldInstruction, command));
			}

			InvokeInMainThread(owner, yieldInstruction, command);
			return null;
		}

		public static void InvokeInMainThread(Action command, bool forceNextFrame = false)
		{
			// With forceNextFrame, the command goes through the queue with no yield instruction,
			// so it runs in a later EventProxy Update rather than immediately.
			if (!forceNextFrame && Thread.CurrentThread == _mainThread) {
				command();
			} else {
				InvokeInMainThread(_instance, null, command);
			}
		}

		[NotNull]
		private static IEnumerator InvokeLaterRoutine(object yieldInstruction, Action command)
		{
			// A null instruction waits one frame; otherwise the coroutine resumes when the
			// instruction completes.
			yield return yieldInstruction;

			if (command != null)
			{
				command();
			}
		}

		private static void InvokeInMainThread(MonoBehaviour owner, object yieldInstruction, Action command)
		{
			InvokeLaterEntry entry = _entryPool.Count > 0 ? _entryPool.Pop() : new InvokeLaterEntry();
			entry.Owner = owner;
			entry.YieldInstruction = yieldInstruction;
			entry.Command = command;

			// We special-case the end of frame instruction since we can't actually start coroutines from a background thread.
			// This is a special case of code organization: we need it specifically because this coroutine needs to execute at the end of the frame.
			// If we decide we need more instructions with this behavior, it would be a good idea to refactor the EndOfFrame instructions into a propper subsystem.
			if (yieldInstruction != _waitForEndOfFrame)
			{
				lock (_mainThreadQueue)
				{
					_mainThreadQueue.Enqueue(entry);
				}
			}
			else
			{
				lock (_mainThreadEndOfFrameQueue)
				{
					_mainThreadEndOfFrameQueue.Enqueue(entry);
				}
			}
		}

		[Obsolete("Use WaitForSecondsRealtime instead")]
		public static Coroutine WaitForRealSeconds(float time)
		{
			return StartCoroutine(WaitForRealSecondsRoutine(time));
		}

		[NotNull]
		private static IEnumerator WaitForRealSecondsRoutine(float time)
		{
			float start = 0;
			while (start < time)
			{
				start += Time.unscaledDeltaTime;
				yield return null;
			}
		}
	}
}
