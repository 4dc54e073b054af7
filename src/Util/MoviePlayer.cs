using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Util
{
	public class MoviePlayer : MonoBehaviour
	{
		public Color BGColor = Color.black;
		public GameObject DisableObjectAfterStart = null;
		public GameObject EnableObjectAfterDone = null;
		public bool PlayOnStart = true;
		public List<string> MovieFilenames = new List<string>();

		[SuppressMessage("ReSharper", "Unity.PerformanceCriticalCodeCoroutine")]
		private IEnumerator PlayMoviesRoutine()
		{
			if (EnableObjectAfterDone != null)
			{
				EnableObjectAfterDone.SetActive(true);
			}

			yield break;
		}

		public void Play()
		{
			StartCoroutine(PlayMoviesRoutine());
		}

		[UsedImplicitly]
		public void Start()
		{
			if (PlayOnStart)
			{
				Play();
			}
		}
	}
}
