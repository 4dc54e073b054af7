/*
 * Checks whether diagnostic output is switched on for a category and writes Unity console
 * messages, some of them prefixed with that category in brackets. An instance sets itself as the
 * shared instance in OnEnable. The static checks read that instance's DebugSettings list and
 * return false until an instance has been enabled. A category comes either from a plain string or
 * from a type argument, whose short name is looked up once and kept in a static list. The format
 * overloads that take one to three typed arguments pad the call to four arguments and hand it to
 * the four-argument versions, which build the bracketed prefix.
 */
using System;
using System.Collections.Generic;
using Branevia.Pattern.Singleton;
using JetBrains.Annotations;
using UnityEngine;

namespace Branevia.Debugging
{
    public class DebugMessenger : SingletonResource<DebugMessenger>
    {
        /// <summary>
        /// One switch per category, matched to a requested id by exact, case-sensitive string
        /// comparison; Active is the value that CheckDebugActivation returns once the id is found.
        /// </summary>
        [Serializable]
        public class DebugSetting
        {
            public string DebugId;
            public bool Active;
            public bool ActiveInDevBuild;
        }
        /// <summary>
        /// Searched linearly on each check; unknown ids are appended at runtime, so the list grows
        /// by one entry for each new id that is queried.
        /// </summary>
        public List<DebugSetting> DebugSettings;

        // Cache of names
        private static readonly List<TypeAndName> _typeNames = new List<TypeAndName>();

        /// <summary>
        /// Returns type.Name, the short name without a namespace (a generic type gives a form such
        /// as List`1), and stores one entry per distinct Type so later calls reuse that string;
        /// lookup is a linear scan comparing Type objects.
        /// </summary>
        private static string GetTypeName(Type type)
        {
            TypeAndName element = null;
            for (var i = 0; i < _typeNames.Count; ++i)
            {
                if (_typeNames[i].Type == type)
                {
                    element = _typeNames[i];
                    break;
                }
            }
            if (element == null)
            {
                element = new TypeAndName
                {
                    Type = type,
                    Name = type.Name
                };
                _typeNames.Add(element);
            }
            return element.Name;
        }

        private class TypeAndName
        {
            public Type Type;
            public string Name;
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            // Becomes the shared instance that the static checks consult; with no enabled
            // instance, CheckDebugActivation always returns false.
            _instance = this;
        }

        /// <summary>
        /// The category comes from the type argument T, not from the runtime type of sender, and
        /// sender itself is never read; passing this from a method of a class Player checks the id
        /// Player.
        /// </summary>
        public static bool CheckDebugActivation<T>(T sender)
        {
            var name = GetTypeName(typeof(T));
            return CheckDebugActivation(name);
        }

        /// <summary>
        /// Trace for an id not yet in the list: the loop finds nothing, an entry with Active set to
        /// false is appended, and this call returns false; later calls for the same id find that
        /// entry and return false until its Active flag is set.
        /// </summary>
        public static bool CheckDebugActivation(string debugId)
        {
            if (_instance == null)
                return false;

            DebugSetting element = null;
            for (var i = 0; i < _instance.DebugSettings.Count; ++i)
            {
                if (_instance.DebugSettings[i].DebugId == debugId)
                {
                    element = _instance.DebugSettings[i];
                    break;
                }
            }
            if (element != null)
            {
                return element.Active;
            }
            element = new DebugSetting
            {
                DebugId = debugId,
                Active = false,
            };
            _instance.DebugSettings.Add(element);
            return false;
        }
        
        public static void Log<T>(string msg, T senderObject = default(T))
        {
            // The as cast yields null for senders that are not Unity objects, including the
            // default null, so the message is then logged without a context object.
            Debug.Log(msg, senderObject as UnityEngine.Object);
        }

        public static void LogFormat<T>(string msg, params object[] parameters)
        {
            Debug.LogFormat(msg, parameters);
        }

        public static void LogFormat<T>(T senderObject, string msg, params object[] parameters) where T : UnityEngine.Object
        {
            Debug.LogFormat(senderObject, msg, parameters);
        }

        public static void LogWarning<T>(string msg, T senderObject = default(T))
        {
            Debug.LogWarning(msg, senderObject as UnityEngine.Object);
        }

        public static void LogWarningFormat<T>(string msg, params object[] parameters)
        {
            Debug.LogWarningFormat(msg, parameters);
        }

        public static void LogWarningFormat<T>(T senderObject, string msg, params object[] parameters) where T : UnityEngine.Object
        {
            Debug.LogWarningFormat(senderObject, msg, parameters);
        }

        public static void LogError<T>(string msg, T senderObject = default(T))
        {
            Debug.LogError(msg, senderObject as UnityEngine.Object);
        }

        public static void LogErrorFormat<T>(string msg, params object[] parameters)
        {
            Debug.LogErrorFormat(msg, parameters);
        }

        public static void LogErrorFormat<T>(T senderObject, string msg, params object[] parameters) where T : UnityEngine.Object
        {
            Debug.LogErrorFormat(senderObject, msg, parameters);
        }

        public static void LogFormat<T, TP1>(T senderObject, string msg, TP1 param1) where T : UnityEngine.Object
        {
            // Zero padding makes this call resolve to the four-argument overload, which adds the
            // prefix; string.Format ignores arguments that have no placeholder, so the zeros
            // appear only if msg refers to {1} through {3}.
            LogFormat(senderObject, msg, param1, 0, 0, 0);
        }

        public static void LogFormat<T, TP1, TP2>(T senderObject, string msg, TP1 param1, TP2 param2) where T : UnityEngine.Object
        {
            LogFormat(senderObject, msg, param1, param2, 0, 0);
        }

        public static void LogFormat<T, TP1, TP2, TP3>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3) where T : UnityEngine.Object
        {
            LogFormat(senderObject, msg, param1, param2, param3, 0);
        }

        public static void LogFormat<T, TP1, TP2, TP3, TP4>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3, TP4 param4)
            where T : UnityEngine.Object
        {
            // T is inferred from the static type of senderObject, so passing this from a class
            // Enemy with msg "hp {0}" and 5 logs "[Enemy] hp 5"; a sender typed as
            // UnityEngine.Object is tagged [Object].
            var name = GetTypeName(typeof(T));
            Debug.LogFormat(senderObject, "[" + name + "] " + msg, param1, param2, param3, param4);
        }

        public static void LogWarningFormat<T, TP1>(T senderObject, string msg, TP1 param1) where T : UnityEngine.Object
        {
            // Same zero padding as the LogFormat overloads, ending in the prefixed four-argument
            // warning version.
            LogWarningFormat(senderObject, msg, param1, 0, 0, 0);
        }

        public static void LogWarningFormat<T, TP1, TP2>(T senderObject, string msg, TP1 param1, TP2 param2) where T : UnityEngine.Object
        {
            LogWarningFormat(senderObject, msg, param1, param2, 0, 0);
        }

        public static void LogWarningFormat<T, TP1, TP2, TP3>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3) where T : UnityEngine.Object
        {
            LogWarningFormat(senderObject, msg, param1, param2, param3, 0);
        }

        public static void LogWarningFormat<T, TP1, TP2, TP3, TP4>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3, TP4 param4)
            where T : UnityEngine.Object
        {
            var name = GetTypeName(typeof(T));
            Debug.LogWarningFormat(senderObject, "[" + name + "] " + msg, param1, param2, param3, param4);
        }

        public static void LogErrorFormat<T, TP1>(T senderObject, string msg, TP1 param1) where T : UnityEngine.Object
        {
            // Same zero padding, ending in the prefixed four-argument error version.
            LogErrorFormat(senderObject, msg, param1, 0, 0, 0);
        }

        public static void LogErrorFormat<T, TP1, TP2>(T senderObject, string msg, TP1 param1, TP2 param2) where T : UnityEngine.Object
        {
            LogErrorFormat(senderObject, msg, param1, param2, 0, 0);
        }

        public static void LogErrorFormat<T, TP1, TP2, TP3>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3) where T : UnityEngine.Object
        {
            LogErrorFormat(senderObject, msg, param1, param2, param3, 0);
        }

        public static void LogErrorFormat<T, TP1, TP2, TP3, TP4>(T senderObject, string msg, TP1 param1, TP2 param2, TP3 param3, TP4 param4)
            where T : UnityEngine.Object
        {
            var name = GetTypeName(typeof(T));
            Debug.LogErrorFormat(senderObject, "[" + name + "] " + msg, param1, param2, param3, param4);
        }
    }
}
