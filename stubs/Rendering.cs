// Stand-in for the Unity engine's rendering and audio types. Nothing is drawn or played: these hold
// the values the game's scripts set, for the host and the tests to read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		// Not Unity's (which takes a Shader): a plain placeholder material.
		public Material() { name = "Placeholder"; }
		public Material(Material source)
		{
			name = source.name;
			vectors = new Dictionary<string, Vector4>(source.vectors);
		}
		public void SetVector(string property, Vector4 value) { vectors[property] = value; }
		public Vector4 GetVector(string property)
		{
			Vector4 v;
			return vectors.TryGetValue(property, out v) ? v : new Vector4();
		}
	}

	public class Mesh : Object
	{
		internal Vector3[] verts = new Vector3[0];
		internal int[] tris = new int[0];
		Vector2[] uvs = new Vector2[0];
		Bounds? box;
		// Arrays are copied in and out, as Unity does.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); box = null; } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public void RecalculateNormals() { }
		public Bounds bounds
		{
			get
			{
				if (box == null)
				{
					Bounds b = new Bounds(verts.Length == 0 ? Vector3.zero : verts[0], Vector3.zero);
					foreach (Vector3 v in verts) b.Encapsulate(v);
					box = b;
				}
				return box.Value;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		Material shared = new Material();
		bool instanced;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		// The first read gives this renderer its own copy, as in Unity.
		public Material material
		{
			get
			{
				if (!instanced && shared != null) shared = new Material(shared);
				instanced = true;
				return shared;
			}
			set { shared = value; instanced = true; }
		}
		// World box of the MeshFilter's mesh, or of a unit cube under the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return WorldBox(transform, filter != null && filter.mesh != null ? filter.mesh.bounds : new Bounds(Vector3.zero, Vector3.one));
			}
		}
		internal static Bounds WorldBox(Transform transform, Bounds local)
		{
			Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
			Vector3 e = local.extents;
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
		internal override Component Copy()
		{
			Renderer r = (Renderer)base.Copy();
			r.instanced = false;
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

	public class Light : Behaviour
	{
		public float range = 10;
		public float intensity = 1;
		public LightRenderMode renderMode;
	}

	public class Camera : Behaviour
	{
		// The enabled camera on an object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1;
	}

	public class AudioClip : Object
	{
		// Not Unity's: a named placeholder clip.
		public AudioClip(string name) { this.name = name; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}
}
