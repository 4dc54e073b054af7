/*
 * Replaces this renderer's shared material with a copy at Awake. With ShareBetweenObjects off,
 * each object gets its own copy. With it on, a static dictionary keyed by the original material
 * gives all such objects one common copy per original.
 */
using System.Collections.Generic;

using UnityEngine;

using JetBrains.Annotations;

namespace Branevia.TechnicalArt
{
	[RequireComponent(typeof(Renderer))]
	public class InstantiateMaterial : MonoBehaviour
	{
		public bool ShareBetweenObjects = false;

		private static readonly Dictionary<Material, Material> InstancedMaterials = new Dictionary<Material, Material>();

		[UsedImplicitly]
		public void Awake()
		{
			Renderer renderer = GetComponent<Renderer>();
			Material sharedMaterial = renderer.sharedMaterial;

			Material instancedMaterial;
			if (!ShareBetweenObjects)
			{
				instancedMaterial = Instantiate(renderer.sharedMaterial);
			}
			else if (!InstancedMaterials.TryGetValue(sharedMaterial, out instancedMaterial))
			{
				instancedMaterial = Instantiate(renderer.sharedMaterial);
				InstancedMaterials.Add(sharedMaterial, instancedMaterial);
			}

			renderer.sharedMaterial = instancedMaterial;
		}
	}
}
