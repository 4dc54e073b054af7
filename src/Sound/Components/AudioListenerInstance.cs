/*
 * Keeps only one AudioListener enabled among all enabled instances. Each instance joins a shared
 * static list sorted by descending Priority, and after every change CheckState enables the first
 * listener and disables the rest. OnEnable re-adds and re-sorts. OnDisable switches its own
 * listener off and leaves the list, so the next highest takes over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Sound.Components
{
    [RequireComponent(typeof (UnityEngine.AudioListener))]
    internal class AudioListenerInstance : MonoBehaviour
    {
        private UnityEngine.AudioListener _listener;
        public int Priority;

        static readonly List<AudioListenerInstance> CurrentListeners = new List<AudioListenerInstance>();

        public void Awake()
        {
            _listener = GetComponent<UnityEngine.AudioListener>();
        }

        void RemoveFromList()
        {
            while (CurrentListeners.Contains(this))
            {
                CurrentListeners.Remove(this);
            }

            CurrentListeners.Sort(CompareFunction);
            CheckState();
        }

        static int CompareFunction(AudioListenerInstance a, AudioListenerInstance b)
        {
            // Higher Priority sorts first, so 5 comes before 2; equal priorities get no guaranteed
            // order because List.Sort is not stable.
            return b.Priority - a.Priority;
        }

        public void OnEnable()
        {
            RemoveFromList();
            CurrentListeners.Add(this);
            CurrentListeners.Sort(CompareFunction);
            CheckState();
        }


        public void OnDisable()
        {
            _listener.enabled = false;
            RemoveFromList();
        }

        void CheckState()
        {
            if (CurrentListeners.Count > 0)
            {
                CurrentListeners[0]._listener.enabled = true;
            }

            for (int i = 1; i < CurrentListeners.Count; ++i)
            {
                CurrentListeners[i]._listener.enabled = false;
            }
        }
    }
}
