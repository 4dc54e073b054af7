// A plain stand-in for the game engine, not the engine: materials, renderers and the movie device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Shader
	{
		static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
		internal static readonly List<string> Names = new List<string>();

		public static int PropertyToID(string name)
		{
			int id;
			if (Ids.TryGetValue(name, out id)) return id;
			Names.Add(name);
			return Ids[name] = Names.Count - 1;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		/// <summary>The host's part: a material of that name with no properties yet.</summary>
		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public bool HasProperty(string name) { return _properties.ContainsKey(name); }
		public Color GetColor(string name) { object v; return _properties.TryGetValue(name, out v) ? (Color)v : default(Color); }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public float GetFloat(string name) { object v; return _properties.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetFloat(string name, float value) { _properties[name] = value; }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.Names[nameID], value); }
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

		/// <summary>On first read, a copy of the shared material that this renderer uses from then on.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && _ownMaterial != sharedMaterial)
					sharedMaterial = _ownMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				return sharedMaterial;
			}
		}

		Material _ownMaterial;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>A device: prints the movie it would show and its background colour.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Console.WriteLine("[Movie] " + path + " on " + bgColor + " (" + controlMode + ")");
			return true;
		}
	}
}
