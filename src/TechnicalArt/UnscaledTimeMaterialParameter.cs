/*
 * Every LateUpdate, writes Time.unscaledTime into a float shader property on all of this
 * renderer's shared materials, so shaders can animate while timescale is zero.
 */
using UnityEngine;

using JetBrains.Annotations;

namespace Branevia.TechnicalArt
{
	[RequireComponent(typeof(Renderer))]
	public class UnscaledTimeMaterialParameter : MonoBehaviour
	{
		public string ParameterName = "_UnscaledTime";

		private Material[] _materials;
		private int _parameterId;

		private void GetMaterials()
		{
			// Materials and the property id are fetched only once, so later changes to
			// ParameterName or the renderer's materials are not picked up.
			if (_materials != null)
				return;

			_materials = GetComponent<Renderer>().sharedMaterials;
			_parameterId = Shader.PropertyToID(ParameterName);
		}

		[UsedImplicitly]
		public void LateUpdate()
		{
			GetMaterials();

			for (int i = 0; i < _materials.Length; i++)
			{
				_materials[i].SetFloat(_parameterId, Time.unscaledTime);
			}
		}
	}
}
