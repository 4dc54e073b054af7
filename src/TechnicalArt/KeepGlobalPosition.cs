/*
 * Pins a transform through Inspector toggles. Awake records the starting local position. In
 * Update, ResetNow restores that position every frame while it is set. CaptureGlobalPosNow records
 * the current world position once and clears itself, and KeepPositionNow forces that world
 * position every frame.
 */
using UnityEngine;

using JetBrains.Annotations;

namespace Branevia.TechnicalArt
{
	public class KeepGlobalPosition : MonoBehaviour
	{
		public bool ResetNow;
		public bool KeepPositionNow;
		public bool CaptureGlobalPosNow;

		private Vector3 _referencePosition;
		private Vector3 _referenceLocalPos;

		private void DoReset()
		{
			transform.localPosition = _referenceLocalPos;
		}

		[UsedImplicitly]
		public void Awake()
		{
			_referenceLocalPos = transform.localPosition;
		}
		
		public void CaptureGlobalPosition()
		{
			_referencePosition = transform.position;
		}

		[UsedImplicitly]
		public void Update()
		{
			if (ResetNow)
			{
				DoReset();
			}

			if (CaptureGlobalPosNow)
			{
				CaptureGlobalPosition();
				CaptureGlobalPosNow = false;
			}

			if (KeepPositionNow)
			{
				transform.position = _referencePosition;
			}
		}
	}
}
