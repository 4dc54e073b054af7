/*
 * Groups scene objects under a key of type T. A caller can hide every object, or announce a key,
 * after which each object in the matching group is set active or inactive according to its own
 * flag. ScreenElement pairs one GameObject with that flag, and ScreenElementConfiguration holds
 * the key and the list, both filled through Unity serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Util.UI
{
    [Serializable]
    public class ScreenElement
    {
        [SerializeField]
        internal GameObject Element;

        [SerializeField]
        internal bool IsActive;

        public void ForceDeactivate()
        {
            Element.SetActive(false);
        }

        public void ScreenActive()
        {
            Element.SetActive(IsActive);
        }
    }

    [Serializable]
    public class ScreenElementConfiguration<T>
    {
        [SerializeField]
        protected T _type;

        [SerializeField]
        protected List<ScreenElement> _elements;

        public void DeactivateAll()
        {
            foreach(ScreenElement element in _elements)
            {
                element.ForceDeactivate();
            }
        }


        public void NotifyType(T pType)
        {
            // Equals is called on _type, so a null key of a reference type throws here. A mismatch
            // leaves every element unchanged.
            if(!_type.Equals(pType))
            {
                //Screen doesn't contain that type, so will not notify anything.
                return;
            }

            foreach(ScreenElement element in _elements)
            {
                element.ScreenActive();
            }
        }
    }
}
