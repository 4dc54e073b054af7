/*
 * Abstract component base that exposes a public list of TSlot values for subclasses to fill in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Attachments {
  public abstract class BaseAttachmentEnableInSlots<TSlot> : MonoBehaviour {
    public List<TSlot> EnableInSlotTypes;
  }
}
