// A plain stand-in for the Unity engine: materials, renderers, cameras, particles and sound, none of them drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, which gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		Material[] materials = new Material[0];
		bool ownMaterial;

		public Material[] sharedMaterials { get => (Material[])materials.Clone(); set => materials = (Material[])value.Clone(); }
		public Material sharedMaterial { get => materials.FirstOrDefault(); set => materials = new[] { value }; }

		// The renderer's own copy, made on first use.
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					ownMaterial = true;
					Material source = sharedMaterial;
					sharedMaterial = source == null ? new Material((Shader)null) : new Material(source) { name = source.name + " (Instance)" };
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Dictionary<int, float> blendShapes = new Dictionary<int, float>();
		public void SetBlendShapeWeight(int index, float value) { blendShapes[index] = value; }
		public float GetBlendShapeWeight(int index) => blendShapes.TryGetValue(index, out float v) ? v : 0;
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;
		public EmissionModule emission => new EmissionModule { system = this };

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1, spatialBlend;
		float playedAt = float.NegativeInfinity;

		public bool isPlaying => clip != null && Time.time < playedAt + clip.length;
		public void Play() { playedAt = Time.time; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1;
			source.Play();
			Destroy(go, clip.length);
		}
	}
}
