/*
 * Plays a list of full-screen movies in order through Handheld, optionally on Start. After
 * starting each movie, the coroutine hides DisableObjectAfterStart and waits one frame before the
 * next. Once the list is exhausted, it activates EnableObjectAfterDone.
 */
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
			foreach (string filename in MovieFilenames)
			{
				// CancelOnInput lets user input end the current movie.
				Handheld.PlayFullScreenMovie(filename, BGColor, FullScreenMovieControlMode.CancelOnInput);
				if (DisableObjectAfterStart != null)
				{
					DisableObjectAfterStart.SetActive(false);
				}

				yield return null;
			}

			if (EnableObjectAfterDone != null)
			{
				EnableObjectAfterDone.SetActive(true);
			}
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
