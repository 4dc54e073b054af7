/*
 * Logs the contents of three serializable dictionaries, held as public fields, once in Start.
 * Nested subclasses bind SerializableDictionary to concrete types: string to int, and a local enum
 * to UnityEngine.Object.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.DataStructures;

namespace Branevia.Util.Test
{
    public class SerializableDictionaryTestBehaviour : MonoBehaviour
    {
        [System.Serializable]
        public class StringIntDictionary : SerializableDictionary<string, int>
        {
        }

        public StringStringDictionary StringToString = new StringStringDictionary();
        public StringIntDictionary StringToInt = new StringIntDictionary();

        public enum TestEnum
        {
            None,
            OneValue,
            AnotherValue,
        }

        [System.Serializable]
        public class EnumObjectDictionary : SerializableDictionary<TestEnum, Object>
        {
        }

        public EnumObjectDictionary EnumToObject = new EnumObjectDictionary();

        /// <summary>
        /// One generic routine serves all three fields; it enumerates the dictionary as key-value
        /// pairs, so an empty one logs only the header.
        /// </summary>
        void PrintDictionary<TK, TV>(string name, SerializableDictionary<TK, TV> dict)
        {
            Debug.LogFormat("Printing dictionary {0}", name);
            foreach (KeyValuePair<TK, TV> pair in dict)
            {
                Debug.LogFormat("- {0} -> {1}", pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Runs once, after the fields' serialized values have been loaded.
        /// </summary>
        void Start()
        {
            PrintDictionary("StringToString", StringToString);
            PrintDictionary("StringToInt", StringToInt);
            PrintDictionary("EnumToObject", EnumToObject);
        }
    }
}
