// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures and meshes (placeholders that keep what the code reads back; nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_depth;
		[SerializeField] float m_fieldOfView = 60f;
		[SerializeField] bool m_orthographic;
		[SerializeField] float m_orthographicSize = 5f;
		[SerializeField] float m_nearClipPlane = 0.3f;
		[SerializeField] float m_farClipPlane = 1000f;
		[SerializeField] Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_cullingMask = -1;
		[SerializeField] Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		public float depth { get { return m_depth; } set { m_depth = value; } }
		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }
		public Rect rect { get { return m_rect; } set { m_rect = value; } }
		public CameraClearFlags clearFlags { get { return m_clearFlags; } set { m_clearFlags = value; } }
		public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
		public Color backgroundColor { get { return m_backgroundColor; } set { m_backgroundColor = value; } }

		// The first enabled camera in the scene tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (GameObject root in EngineHost.Roots())
				{
					if (root == null)
						continue;
					foreach (Camera cam in root.GetComponentsInChildren<Camera>(true))
					{
						if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
							continue;
						if (cam.gameObject.tag == "MainCamera")
							return cam;
						// In Unity, Camera.main is null when no enabled camera carries the
						// MainCamera tag. This stub instead falls back to the first enabled camera
						// it meets.
						if (any == null)
							any = cam;
					}
				}
				return any;
			}
		}

		public static Camera mainCamera { get { return main; } }

		float PixelX { get { return m_rect.x * Screen.width; } }
		float PixelY { get { return m_rect.y * Screen.height; } }
		float PixelWidth { get { return Math.Max(1f, m_rect.width * Screen.width); } }
		float PixelHeight { get { return Math.Max(1f, m_rect.height * Screen.height); } }
		float Aspect { get { return PixelWidth / PixelHeight; } }
		float TanHalfFov { get { return (float)Math.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// A ray from the near plane through the screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = (position.x - PixelX) / PixelWidth * 2f - 1f;
			float ny = (position.y - PixelY) / PixelHeight * 2f - 1f;
			Quaternion rot = transform.rotation;
			Vector3 pos = transform.position;
			if (m_orthographic)
			{
				Vector3 local = new Vector3(nx * m_orthographicSize * Aspect, ny * m_orthographicSize, m_nearClipPlane);
				return new Ray(pos + rot * local, rot * Vector3.forward);
			}
			Vector3 dir = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
			return new Ray(pos + rot * (dir * m_nearClipPlane), rot * dir);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - PixelX) / PixelWidth, (position.y - PixelY) / PixelHeight, position.z);
		}

		// z of the result is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (m_orthographic)
			{
				nx = local.x / (m_orthographicSize * Aspect);
				ny = local.y / m_orthographicSize;
			}
			else
			{
				float z = Math.Abs(local.z) < 1E-06f ? 1E-06f : local.z;
				nx = local.x / (z * TanHalfFov * Aspect);
				ny = local.y / (z * TanHalfFov);
			}
			return new Vector3(PixelX + (nx + 1f) * 0.5f * PixelWidth, PixelY + (ny + 1f) * 0.5f * PixelHeight, local.z);
		}

		// z of the viewport point is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Vector3 local = m_orthographic
				? new Vector3(nx * m_orthographicSize * Aspect, ny * m_orthographicSize, position.z)
				: new Vector3(nx * TanHalfFov * Aspect * position.z, ny * TanHalfFov * position.z, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] Material[] m_materials;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		// A renderer without a material gets a plain one on first use, so material.shader is never null.
		public Material material
		{
			// In Unity, the material getter hands back a copy made for this renderer, while
			// sharedMaterial gives the asset itself. Here both return the same stored object, so a
			// change made through material reaches every renderer that shares it.
			get
			{
				if (m_materials == null || m_materials.Length == 0)
					m_materials = new Material[] { new Material(Shader.Find("Diffuse")) };
				else if (m_materials[0] == null)
					m_materials[0] = new Material(Shader.Find("Diffuse"));
				return m_materials[0];
			}
			set
			{
				if (m_materials == null || m_materials.Length == 0)
					m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		public Material sharedMaterial { get { return material; } set { material = value; } }

		public Material[] materials
		{
			get
			{
				if (m_materials == null || m_materials.Length == 0)
					return new Material[] { material };
				return (Material[])m_materials.Clone();
			}
			set { m_materials = value == null ? null : (Material[])value.Clone(); }
		}

		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Transform[] m_bones = new Transform[0];
		[SerializeField] Mesh m_sharedMesh;
		[SerializeField] SkinQuality m_quality = SkinQuality.Auto;
		[SerializeField] bool m_skinNormals = true;
		[SerializeField] bool m_updateWhenOffscreen;

		public Transform[] bones { get { return m_bones; } set { m_bones = value; } }
		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
		public SkinQuality quality { get { return m_quality; } set { m_quality = value; } }
		public bool skinNormals { get { return m_skinNormals; } set { m_skinNormals = value; } }
		public bool updateWhenOffscreen { get { return m_updateWhenOffscreen; } set { m_updateWhenOffscreen = value; } }
	}

	public class TextMesh : Component
	{
		[SerializeField] string m_text = "";

		public string text { get { return m_text; } set { m_text = value; } }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		// The shader of that name, made on first use; one object per name.
		public static Shader Find(string name)
		{
			Shader shader;
			if (name == null)
				return null;
			// Any name gives a shader here, whereas Unity's Shader.Find returns null for a shader
			// it does not have.
			if (!s_shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		Shader m_shader;
		Color m_color = Color.white;
		// Replaced, never changed in place, so a copy made by Instantiate keeps its own textures.
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			m_shader = shader;
			if (shader != null)
				name = shader.name;
		}

		public Material(Material source)
		{
			m_shader = source.m_shader;
			m_color = source.m_color;
			m_textures = source.m_textures;
			name = source.name;
		}

		public Shader shader { get { return m_shader; } set { m_shader = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string propertyName, Texture texture)
		{
			Dictionary<string, Texture> textures = new Dictionary<string, Texture>(m_textures);
			textures[propertyName] = texture;
			m_textures = textures;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return m_textures.TryGetValue(propertyName, out texture) ? texture : null;
		}
	}

	public class Mesh : Object
	{
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
	}

	// Keeps its size and the image file it was given; pixels are not decoded.
	public class Texture2D : Texture
	{
		byte[] m_data;

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		/// <summary>
		/// The format and mipmap arguments are ignored here; Unity builds the texture with that
		/// format and mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		// Takes the size from a PNG or JPEG header and keeps the bytes; false when neither.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || !ReadImageSize(data, out w, out h))
				return false;
			m_width = w;
			m_height = h;
			m_data = (byte[])data.Clone();
			return true;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity, Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// The loaded file as it came, or a blank (transparent) PNG of the texture's size.
		public byte[] EncodeToPNG()
		{
			// Unity encodes the pixels as PNG, but here a texture loaded from a JPEG returns its
			// JPEG bytes unchanged.
			return m_data != null ? (byte[])m_data.Clone() : BlankPng(Math.Max(1, m_width), Math.Max(1, m_height));
		}

		internal static bool ReadImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = BigEndian(d, 16, 4);
				height = BigEndian(d, 20, 4);
				return width > 0 && height > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					if (marker == 0xFF) { i++; continue; }
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
					bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (frame)
					{
						height = BigEndian(d, i + 5, 2);
						width = BigEndian(d, i + 7, 2);
						return width > 0 && height > 0;
					}
					i += 2 + BigEndian(d, i + 2, 2);
				}
			}
			return false;
		}

		static int BigEndian(byte[] d, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | d[at + i];
			return v;
		}

		static byte[] BlankPng(int width, int height)
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			PutBigEndian(header, 0, width);
			PutBigEndian(header, 4, height);
			header[8] = 8;      // bits per channel
			header[9] = 6;      // RGBA
			WriteChunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 4];    // filter byte 0, then transparent black
				for (int y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			}
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutBigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++)
				crc = Crc(crc, head[i]);
			foreach (byte b in data)
				crc = Crc(crc, b);
			byte[] tail = new byte[4];
			PutBigEndian(tail, 0, (int)(crc ^ 0xFFFFFFFF));
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}

		static void PutBigEndian(byte[] d, int at, int v)
		{
			d[at] = (byte)(v >> 24);
			d[at + 1] = (byte)(v >> 16);
			d[at + 2] = (byte)(v >> 8);
			d[at + 3] = (byte)v;
		}
	}
}
