/*
 * Attaches its own object to a free slot in a target hierarchy. Attachment points below it are
 * indexed by slot type, and the target's slots by location. Attach picks a random free slot at
 * TargetLocation and takes the point for that slot's type. It then parents the object under a
 * fresh pivot in the slot and shifts it so the point lands on the slot. Update runs in edit mode
 * too: it refreshes the slot index and acts on the DoAttachNow and DoUnattachNow flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Branevia.Debugging;
using Branevia.Util;
using UnityEngine;

namespace Branevia.Attachments
{
	[ExecuteInEditMode, SelectionBase]
	public abstract class BaseAttachmentRoot<TSlot, TLocation> : MonoBehaviour
	{
		public TLocation TargetLocation;
		[Header("Test parameters")]
		public Transform TargetRoot;
		public bool AttachOnStart;
		public bool DoAttachNow;
		public bool DoUnattachNow;

		public BaseAttachmentSlot<TSlot, TLocation> CurrentSlot { get; private set; }
		public BaseAttachmentPoint<TSlot> CurrentAttachmentPoint { get; private set; }
		public Transform CurrentAttachmentPivot { get; private set; }

		/// <summary>
		/// Keyed by slot type; when two points share a type, the one found last wins.
		/// </summary>
		private Dictionary<TSlot, BaseAttachmentPoint<TSlot>> _attachmentPoints;
		private Transform _cachedTarget;
		private Transform _cachedPivot;
		private Dictionary<TLocation, List<BaseAttachmentSlot<TSlot, TLocation>>> _targetSlots;

		protected virtual void OnAttachmentAttached()
		{
		}

		public void Start()
		{
			if (AttachOnStart && Application.isPlaying)
			{
				StartCoroutine(AttachOnStartRoutine());
			}
		}

		public void OnEnable()
		{
			UpdatePoints();
		}

		public void Update()
		{
			// UpdateTarget returns early without a TargetRoot, so with no target this check passes
			// and retries every frame.
			if (TargetRoot != _cachedTarget || _cachedTarget == null || _targetSlots == null)
			{
				UpdateTarget();
			}

			// Each flag is cleared before acting, so it runs once; if both are set, attach wins
			// and detach waits a frame.
			if (DoAttachNow)
			{
				DoAttachNow = false;
				Attach();
			}
			else if (DoUnattachNow)
			{
				DoUnattachNow = false;
				Detach();
			}
		}

		/// <summary>
		/// Waits a frame, then raises the flag, so attaching happens from a later Update rather
		/// than inside Start.
		/// </summary>
		private IEnumerator AttachOnStartRoutine()
		{
			yield return null;
			DoAttachNow = true;
		}

		private void UpdatePoints()
		{
			_attachmentPoints = new Dictionary<TSlot, BaseAttachmentPoint<TSlot>>();
			foreach (var attachmentPoint in GetComponentsInChildren<BaseAttachmentPoint<TSlot>>(true))
			{
				_attachmentPoints[attachmentPoint.SlotType] = attachmentPoint;
			}
		}

		private void UpdateTarget()
		{
			if (TargetRoot == null)
				return;

			_targetSlots = new Dictionary<TLocation, List<BaseAttachmentSlot<TSlot, TLocation>>>();
			foreach (var targetSlot in TargetRoot.GetComponentsInChildren<BaseAttachmentSlot<TSlot, TLocation>>(true))
			{
				if (!_targetSlots.ContainsKey(targetSlot.Location))
				{
					_targetSlots[targetSlot.Location] = new List<BaseAttachmentSlot<TSlot, TLocation>>();
				}

				_targetSlots[targetSlot.Location].Add(targetSlot);
			}
			_cachedTarget = TargetRoot;
		}

		public bool Attach()
		{
			return Attach(TargetRoot);
		}

		public bool Attach(Transform root, bool allowFailure = false)
		{
			TargetRoot = root;
			if (TargetRoot == null)
				return false;

			UpdateTarget();
			UpdatePoints();

			if (!_targetSlots.ContainsKey(TargetLocation))
			{
				if (!allowFailure)
				{
					DebugMessenger.LogErrorFormat(this, "[AttachmentRoot] Slot {0} not found in target: {1}", TargetLocation, TargetRoot.name);
				}
				return false;
			}

			// Collects the slots whose IsOccupied is false; a null pick below is treated as no
			// free slot.
			var freeSlots = new List<BaseAttachmentSlot<TSlot, TLocation>>();

			foreach (var slot in _targetSlots[TargetLocation])
			{
				if (!slot.IsOccupied)
					freeSlots.Add(slot);
			}
			var targetSlot = freeSlots.GetRandomItem();
			if (targetSlot == null)
			{
				if (!allowFailure)
				{
					DebugMessenger.LogErrorFormat(this, "No active slots of type {0} available in target: {1}", TargetLocation, TargetRoot.name);
				}
				return false;
			}

			if (!_attachmentPoints.ContainsKey(targetSlot.SlotType))
			{
				DebugMessenger.LogErrorFormat(this, "Attachment point not found in attachment for slot type: {0}", targetSlot.SlotType);
				return false;
			}

			var attachmentPoint = _attachmentPoints[targetSlot.SlotType];

			Attach(targetSlot, attachmentPoint);
			return true;
		}

		public void Attach(BaseAttachmentSlot<TSlot, TLocation> targetSlot, BaseAttachmentPoint<TSlot> attachmentPoint)
		{
			// Keeps one pivot per attachment by destroying the previous one before making a new
			// one under the slot.
			if (_cachedPivot != null)
			{
				RemovePivot(_cachedPivot);
				_cachedPivot = null;
			}
			var newPivot = new GameObject("pivot").transform;
			newPivot.SetParent(targetSlot.transform, false);
			newPivot.localPosition = Vector3.zero;
			newPivot.localRotation = Quaternion.identity;
			newPivot.localScale = Vector3.one;
			_cachedPivot = newPivot;
			transform.SetParent(newPivot, false);

			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;

			//align pivot
			var positionOffset = transform.position - attachmentPoint.transform.position;
			// Rotation and scale are reset first. Example: root at (0,0,0), point at (0,0.2,0) and
			// slot at (1,0,0) give an offset of (0,-0.2,0). The root moves to (1,-0.2,0), which
			// puts the point at (1,0,0).
			transform.position = targetSlot.transform.position + positionOffset;

			CurrentSlot = targetSlot;
			CurrentAttachmentPoint = attachmentPoint;
			// This is the attachment point's transform, not the pivot object created above.
			CurrentAttachmentPivot = attachmentPoint.transform;

			if (attachmentPoint.AttachmentMeshes != null && attachmentPoint.AttachmentMeshes.Count > 0)
			{
				foreach (var attachmentMesh in attachmentPoint.AttachmentMeshes)
				{
					attachmentMesh.SetActive(true);
				}
			}

			//enable objects in slot
			foreach (var slotBound in GetComponentsInChildren<BaseAttachmentEnableInSlots<TSlot>>(true))
			{
				// Inactive children are visited too; each is active only if its list contains the
				// chosen slot's type.
				slotBound.gameObject.SetActive(slotBound.EnableInSlotTypes.Contains(targetSlot.SlotType));
			}

			OnAttachmentAttached();
		}

		public void Detach()
		{
			var pivot = transform.parent;
			if (pivot == null)
				return;

			RemovePivot(pivot);
		}

		/// <summary>
		/// Takes this object out of the pivot first, so it is not destroyed with it.
		/// </summary>
		private void RemovePivot(Transform pivot)
		{
			transform.SetParent(null, false);

			// Destroy is not allowed outside play mode, so the pivot goes through DestroyImmediate
			// there.
			if (Application.isPlaying)
			{
				Destroy(pivot.gameObject);
			}
			else
			{
				DestroyImmediate(pivot.gameObject);
			}
		}
	}
}
