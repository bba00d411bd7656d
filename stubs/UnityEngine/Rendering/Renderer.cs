// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, Material, MaterialPropertyBlock and Shader: they keep the materials and values the code sets; world bounds come from the transform; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] _materials = new Material[0];

		// The world box around a unit cube under the transform.
		public Bounds bounds
		{
			get
			{
				// Unity builds this box from the renderer's mesh, but here no mesh is read. For
				// example, a localScale of (2, 1, 1) with no rotation and no parent gives a size
				// of (2, 1, 1) centred on transform.position.
				Matrix4x4 m = transform.localToWorldMatrix;
				var size = new Vector3(
					Mathf.Abs(m.m00) + Mathf.Abs(m.m01) + Mathf.Abs(m.m02),
					Mathf.Abs(m.m10) + Mathf.Abs(m.m11) + Mathf.Abs(m.m12),
					Mathf.Abs(m.m20) + Mathf.Abs(m.m21) + Mathf.Abs(m.m22));
				return new Bounds(transform.position, size);
			}
		}

		public Material[] sharedMaterials
		{
			get => (Material[])_materials.Clone();
			set => _materials = (Material[])(value ?? new Material[0]).Clone();
		}

		public Material sharedMaterial
		{
			get => _materials.Length > 0 ? _materials[0] : null;
			set
			{
				if (_materials.Length == 0)
					_materials = new Material[1];
				_materials[0] = value;
			}
		}

		// Reading material(s) gives this renderer its own copies, as the engine does.
		public Material material
		{
			get => _materials.Length > 0 ? Own(0) : null;
			set => sharedMaterial = value;
		}

		Material Own(int i)
		{
			Material m = _materials[i];
			if (m != null && m.owner != this)
			{
				m = new Material(m) { name = m.name + " (Instance)", owner = this };
				_materials[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class MaterialPropertyBlock { }

	public class Material : Object
	{
		public Shader shader;
		[NonSerialized] internal Renderer owner;
		[NonSerialized] readonly Dictionary<int, object> _values = new Dictionary<int, object>();
		[NonSerialized] readonly Dictionary<string, string> _tags = new Dictionary<string, string>();

		Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var pair in source._values)
				_values[pair.Key] = pair.Value;
			foreach (var pair in source._tags)
				_tags[pair.Key] = pair.Value;
		}

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetFloat(int id, float value) => _values[id] = value;
		public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
		public void SetColor(int id, Color value) => _values[id] = value;
		public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
		public void SetVector(int id, Vector4 value) => _values[id] = value;
		public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
		public void SetTexture(int id, Texture value) => _values[id] = value;

		public float GetFloat(string name) => Get<float>(name);
		public Color GetColor(string name) => Get<Color>(name);
		public Vector4 GetVector(string name) => Get<Vector4>(name);
		public Texture GetTexture(string name) => Get<Texture>(name);

		T Get<T>(string name) => _values.TryGetValue(Shader.PropertyToID(name), out object v) && v is T t ? t : default;

		public void SetOverrideTag(string tag, string value) => _tags[tag] = value;

		// Nothing is drawn: the pass is only taken as the one to draw with.
		public bool SetPass(int pass) => true;
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

		Shader() { }

		public static Shader Find(string name)
		{
			// Any name gives a shader here, made on the first request and reused after that;
			// Unity's Shader.Find returns null for a shader it cannot find.
			if (!_shaders.TryGetValue(name, out Shader shader))
				_shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		// One id per property name, the same for the whole run.
		public static int PropertyToID(string name)
		{
			if (!_ids.TryGetValue(name, out int id))
				_ids[name] = id = _ids.Count + 1;
			return id;
		}
	}
}
