/*
 * Abstract component base that pairs one TSlot value with a public list of GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Attachments {
  public abstract class BaseAttachmentPoint<TSlot> : MonoBehaviour {
    public TSlot SlotType;
    public List<GameObject> AttachmentMeshes;
  }
}
