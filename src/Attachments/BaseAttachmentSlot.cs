/*
 * A target slot with a type and a location; it reports itself occupied when any direct child
 * carries an attachment root of the same generic types.
 */
using UnityEngine;

namespace Branevia.Attachments
{
	public abstract class BaseAttachmentSlot<TSlot, TLocation> : MonoBehaviour
	{
		public TSlot SlotType;
		public TLocation Location;

		public virtual bool IsOccupied
		{
			get
			{
				//check if there is an attachment in the slot
				for (int i = 0; i < transform.childCount; ++i)
				{
					if (transform.GetChild(i).GetComponent<BaseAttachmentRoot<TSlot, TLocation>>() != null)
						return true;
				}
				return false;
			}
		}
	}
}
