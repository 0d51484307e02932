// Stand-in for Unity's scene components that draw, sound or collide (Camera, Renderer, Mesh, Material, Texture2D, Sprite, Light, AudioSource, Animator, colliders, Physics): state only, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			Vector3 local = new Vector3((position.x * 2 - 1) * halfH * aspect, (position.y * 2 - 1) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Material : Object
	{
		[SerializeField] Texture texture;
		[SerializeField] Color tint = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name;
			texture = source.texture;
			tint = source.tint;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Texture mainTexture { get { return texture; } set { texture = value; } }
		public Color color { get { return tint; } set { tint = value; } }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool visible = true;
		[SerializeField] Material shared;
		Material instance;

		public bool enabled { get { return visible; } set { visible = value; } }
		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }
		/// <summary>Like Unity, the first read makes this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null && shared != null)
				{
					instance = new Material(shared);
					instance.name = shared.name + " (Instance)";
					shared = instance;
				}
				return instance;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int subMeshCount { get { return subMeshes.Count; } }
		public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
		public void SetTriangles(int[] tris, int submesh) { subMeshes[submesh] = (int[])tris.Clone(); }

		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.subMeshes = subMeshes.Select(t => (int[])t.Clone()).ToList();
			m.name = name + " Instance";
			return m;
		}

		internal static Mesh Quad()
		{
			Mesh m = new Mesh { name = "Quad" };
			m.norms = Enumerable.Repeat(Vector3.back, 4).ToArray();
			m.uvs = new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) };
			m.subMeshes[0] = new[] { 0, 1, 2, 1, 0, 3 };
			return m;
		}

		internal static Mesh Sphere()
		{
			const int rings = 16, segments = 24;
			List<Vector3> v = new List<Vector3>();
			List<Vector2> t = new List<Vector2>();
			List<int> tris = new List<int>();
			for (int r = 0; r <= rings; r++)
			{
				float phi = Mathf.PI * r / rings;
				for (int s = 0; s <= segments; s++)
				{
					float theta = 2 * Mathf.PI * s / segments;
					v.Add(new Vector3(Mathf.Sin(phi) * Mathf.Cos(theta), Mathf.Cos(phi), Mathf.Sin(phi) * Mathf.Sin(theta)) * 0.5f);
					t.Add(new Vector2((float)s / segments, 1 - (float)r / rings));
					if (r < rings && s < segments)
					{
						int a = r * (segments + 1) + s, b = a + segments + 1;
						tris.AddRange(new[] { a, a + 1, b, b, a + 1, b + 1 });
					}
				}
			}
			Mesh m = new Mesh { name = "Sphere" };
			m.norms = v.Select(p => p.normalized).ToArray();
			m.uvs = t.ToArray();
			m.subMeshes[0] = tris.ToArray();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh shared;
		bool owned;

		public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }
		/// <summary>Like Unity, the first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!owned && shared != null)
				{
					shared = shared.Copy();
					owned = true;
				}
				return shared;
			}
		}
	}

	public class Texture : Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public float mipMapBias;
		public int GetNativeTextureID() { return id; }
	}

	public class Texture2D : Texture
	{
		public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Decodes a PNG or JPEG; the texture takes the image's size.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the width and height are kept from the decoded image and the pixels are
			// dropped. Data that fails to decode returns false and leaves the size as it was,
			// whereas Unity turns the texture into a small question-mark image.
			try
			{
				ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
				width = img.Width;
				height = img.Height;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// Only the texture's name is kept. The rect, pivot and pixelsPerUnit are ignored,
			// whereas a Unity sprite keeps them.
			return new Sprite { name = texture.name };
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class AudioSource : Behaviour
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, because nothing actually plays. In Unity a clip that
		/// does not loop stops by itself at its end.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public class Collider : Component
	{
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float t;
			if (!gameObject.activeInHierarchy || !Hit(ray, out t)) return false;
			Vector3 point = ray.origin + ray.direction * t;
			if (t > maxDistance) return false;
			hitInfo = new RaycastHit { point = point, distance = t, collider = this };
			return true;
		}

		/// <summary>
		/// Only BoxCollider overrides this, so every other collider misses every ray, unlike
		/// Unity's sphere, capsule and mesh colliders.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 s = transform.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			float[] lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
			float[] hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < lo[i] - 1e-6f || os[i] > hi[i] + 1e-6f) return false;
					continue;
				}
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter < 0 || exit < enter) return false;
			distance = (transform.TransformPoint(o + d * enter) - ray.origin).magnitude;
			return true;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Engine.Live.SelectMany(g => g.components).OfType<Collider>())
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance) && (!any || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					any = true;
				}
			}
			return any;
		}
	}
}
