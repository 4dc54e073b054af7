/*
 * Copies a CanvasGroup's alpha every frame into the alpha channel of a named color property on
 * this renderer's own material instance, leaving RGB untouched. Awake uses the assigned canvas, or
 * else the nearest one in the parents. It disables the component if either the canvas or the
 * property is missing, and otherwise applies the value once so the first rendered frame already
 * matches.
 */
using UnityEngine;

using JetBrains.Annotations;
using Branevia.Debugging;

namespace Branevia.TechnicalArt
{
	[RequireComponent(typeof(Renderer))]
	public class CopyCanvasGroupAlphaToMeshRenderer : MonoBehaviour
	{
		public CanvasGroup CopyThisCanvas;
		public string MaterialProperty;

		private Material _materialToModify;

		[UsedImplicitly]
		public void Awake()
		{
			_materialToModify = GetComponent<Renderer>().material;

			if (CopyThisCanvas == null)
			{
				CopyThisCanvas = GetComponentInParent<CanvasGroup>();
			}

			if (CopyThisCanvas == null)
			{
				DebugMessenger.LogWarning("[Awake] Couldn't find a canvas to copy.", this);
				enabled = false;
				return;
			}

			if (!_materialToModify.HasProperty(MaterialProperty))
			{
				DebugMessenger.LogWarningFormat(this, "[Awake] Material does not have a property named \"{0}\".", MaterialProperty);
				enabled = false;
				return;
			}

			Update();
		}

		public void Update()
		{
			var alpha = CopyThisCanvas.alpha;
			var color = _materialToModify.GetColor(MaterialProperty);

			color.a = alpha;
			_materialToModify.SetColor(MaterialProperty, color);
		}
	}
}
