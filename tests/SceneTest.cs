using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branevia.Tests
{
	/// <summary>Each test starts the player (once) and a fresh scene, and reads what was logged.</summary>
	public abstract class SceneTest : IDisposable
	{
		protected readonly List<string> Logs = new List<string>();

		protected SceneTest()
		{
			Player.Start();
			Player.NewScene();
			Application.logMessageReceived += OnLog;
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			Logs.Add(type + ": " + condition);
		}

		/// <summary>An inactive object, so that fields can be set before Awake, as a scene sets them.</summary>
		protected static GameObject Inactive(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			Player.NewScene();
		}
	}
}
