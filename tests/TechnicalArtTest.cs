/*
 * Checks the technical-art components on renderers built in code: copying a CanvasGroup's alpha
 * into a material, giving renderers their own or a shared material copy, and writing unscaled time
 * into materials. Rendered adds the component to an inactive object so each test can set fields
 * before activation.
 */
using Branevia.TechnicalArt;
using UnityEngine;
using Xunit;

namespace Branevia.Tests.TechnicalArt
{
	public class TechnicalArtTest : SceneTest
	{
		static T Rendered<T>(Transform parent, params Material[] materials) where T : MonoBehaviour
		{
			var go = Inactive("quad", parent);
			var c = go.AddComponent<T>();
			go.GetComponent<Renderer>().sharedMaterials = materials;
			return c;
		}

		static Material Tinted()
		{
			var m = new Material("m");
			m.SetColor("_Color", new Color(1, 1, 1));
			return m;
		}

		[Fact]
		public void CanvasGroupAlphaReachesOwnMaterial()
		{
			var group = new GameObject("canvas").AddComponent<CanvasGroup>();
			var shared = Tinted();
			// No CanvasGroup is assigned, so it is found above the renderer; alpha reaches the
			// renderer's own material while the shared one keeps alpha 1.
			var copy = Rendered<CopyCanvasGroupAlphaToMeshRenderer>(group.transform, shared);
			copy.MaterialProperty = "_Color";
			copy.gameObject.SetActive(true);
			group.alpha = 0.25f;
			Player.Frame();
			Assert.Equal(0.25f, copy.GetComponent<Renderer>().material.GetColor("_Color").a);
			Assert.Equal(1f, shared.GetColor("_Color").a);
		}

		[Fact]
		public void CanvasGroupAlphaWarnsAndStops()
		{
			// lone has no CanvasGroup above it or assigned, wrong names a property its material
			// lacks; each warns once and disables itself.
			var lone = Rendered<CopyCanvasGroupAlphaToMeshRenderer>(null, Tinted());
			lone.MaterialProperty = "_Color";
			lone.gameObject.SetActive(true);
			var wrong = Rendered<CopyCanvasGroupAlphaToMeshRenderer>(null, Tinted());
			wrong.CopyThisCanvas = new GameObject("canvas").AddComponent<CanvasGroup>();
			wrong.MaterialProperty = "_Tint";
			wrong.gameObject.SetActive(true);
			Player.Frame();
			Assert.False(lone.enabled);
			Assert.False(wrong.enabled);
			Assert.Equal(new[] { "Warning: [Awake] Couldn't find a canvas to copy.",
				"Warning: [CopyCanvasGroupAlphaToMeshRenderer] [Awake] Material does not have a property named \"_Tint\"." }, Logs);
		}

		[Fact]
		public void InstantiateMaterialGivesACopy()
		{
			var m = Tinted();
			var r = Rendered<InstantiateMaterial>(null, m).GetComponent<Renderer>();
			r.gameObject.SetActive(true);
			Assert.NotSame(m, r.sharedMaterial);
			Assert.True(r.sharedMaterial.HasProperty("_Color"));
		}

		[Fact]
		public void SharedInstantiateMaterialIsOneCopyPerSource()
		{
			var m = Tinted();
			var a = Rendered<InstantiateMaterial>(null, m);
			var b = Rendered<InstantiateMaterial>(null, m);
			// With sharing on, renderers using the same source material get one common copy.
			a.ShareBetweenObjects = b.ShareBetweenObjects = true;
			a.gameObject.SetActive(true);
			b.gameObject.SetActive(true);
			var copy = a.GetComponent<Renderer>().sharedMaterial;
			Assert.NotSame(m, copy);
			Assert.Same(copy, b.GetComponent<Renderer>().sharedMaterial);
		}

		[Fact]
		public void UnscaledTimeReachesEverySharedMaterial()
		{
			Material a = new Material("a"), b = new Material("b");
			Rendered<UnscaledTimeMaterialParameter>(null, a, b).gameObject.SetActive(true);
			// Half time scale makes scaled and unscaled time differ, proving the unscaled value is
			// written; finally restores the global scale.
			Time.timeScale = 0.5f;
			try { Player.Frames(2); }
			finally { Time.timeScale = 1f; }
			Assert.Equal(Time.unscaledTime, a.GetFloat("_UnscaledTime"));
			Assert.Equal(Time.unscaledTime, b.GetFloat("_UnscaledTime"));
		}
	}
}
