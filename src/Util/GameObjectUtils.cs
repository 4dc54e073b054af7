/*
 * Scene-hierarchy helpers that gather components including those on inactive objects, apply a
 * layer to a whole subtree, and fetch or add a component.
 */
using System.Collections.Generic;

using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.Util
{
	public class GameObjectUtils
	{
		/// <summary>
		/// Scratch list refilled with each scene's roots, so calls do not allocate a new list.
		/// </summary>
		private static readonly List<GameObject> TemporaryObjects = new List<GameObject>();
		private static void FindComponentsRecursive<T>(Transform root, List<T> result) where T : Component
		{
			// GetComponents on every node of a depth-first walk also reaches components under
			// inactive objects.
			result.AddRange(root.GetComponents<T>());

			for (int i = 0; i < root.childCount; i++)
			{
				Transform child = root.GetChild(i);
				FindComponentsRecursive(child, result);
			}
		}

		public static void FindObjectsOfTypeIncludeDisabled<T>(List<T> result) where T : Component
		{
			// Appends to result without clearing it, and skips scenes that are not loaded.
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				if (!SceneManager.GetSceneAt(i).isLoaded)
					continue;

				TemporaryObjects.Clear();
				SceneManager.GetSceneAt(i).GetRootGameObjects(TemporaryObjects);

				for (int j = 0; j < TemporaryObjects.Count; j++)
				{
					FindComponentsRecursive(TemporaryObjects[j].transform, result);
				}
			}
		}

		public static void SetLayerRecursive(GameObject gameObject, string layerName)
		{
			SetLayerRecursive(gameObject, LayerMask.NameToLayer(layerName));
		}

		public static void SetLayerRecursive(GameObject gameObject, int layer)
		{
			SetLayerRecursive(gameObject.transform, layer);
		}

		private static void SetLayerRecursive(Transform transform, int layer)
		{
			transform.gameObject.layer = layer;
			for (int i = 0; i < transform.childCount; i++)
			{
				SetLayerRecursive(transform.GetChild(i), layer);
			}
		}

		public static T AddRequiredComponent<T>(GameObject target) where T : Component
		{
			T component = target.GetComponent<T>();
			// Returns the existing component when one is present, so repeated calls do not add
			// another.
			if (component == null)
			{
				component = target.AddComponent<T>();
			}
			return component;
		}
	}
}
