/*
 * A dictionary that the engine's serializer keeps: its entries are written to two serialized lists
 * before serialization and read back from them after deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.DataStructures
{
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<TKey> _keys = new List<TKey>();

		[SerializeField]
		private List<TValue> _values = new List<TValue>();

		public void OnBeforeSerialize()
		{
			_keys.Clear();
			_values.Clear();
			foreach (var pair in this)
			{
				_keys.Add(pair.Key);
				_values.Add(pair.Value);
			}
		}

		public void OnAfterDeserialize()
		{
			Clear();
			for (var i = 0; i < _keys.Count && i < _values.Count; i++)
			{
				this[_keys[i]] = _values[i];
			}
		}
	}

	[Serializable]
	public class StringStringDictionary : SerializableDictionary<string, string>
	{
	}
}
