// Stand-in for Unity's renderers, sprites, textures and text meshes: plain holders of what the game sets and reads.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		internal Renderer owner;

		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;
		// Like Unity, reading material gives this renderer its own copy of a shared (or cloned) one.
		public Material material
		{
			get
			{
				if (mat == null || mat.owner != this)
					mat = new Material { color = mat != null ? mat.color : Color.white, owner = this, name = mat != null ? mat.name + " (Instance)" : "Default-Material" };
				return mat;
			}
			set
			{
				mat = value;
				if (value != null && value.owner == null)
					value.owner = this;
			}
		}
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

		public Bounds bounds
		{
			get
			{
				Bounds b = LocalBounds;
				Vector3 s = transform.lossyScale;
				var size = new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z));
				// Rotation is ignored because the local box is only scaled and moved, whereas
				// Unity's renderer bounds enclose the rotated mesh.
				return new Bounds(transform.position + Vector3.Scale(b.center, s), size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }

		internal override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public int positionCount => positions.Length;
		public Vector3 GetPosition(int index) => positions[index];
		public void SetVertexCount(int count) => Array.Resize(ref positions, count);
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class Texture2D : Object
	{
		Color[] pixels;

		public Texture2D() : this(1, 1)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Format and mip chain are ignored, and pixels are kept as one Color array whatever the
		/// format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		public int width { get; }
		public int height { get; }

		public Color[] GetPixels(int miplevel = 0) => (Color[])(pixels ?? new Color[width * height]).Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public void Apply()
		{
		}
	}

	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Sprite : Object
	{
		Texture2D tex;

		// A blank sprite is one unit square, 100x100 pixels.
		public Bounds bounds { get; private set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		public Texture2D texture { get => tex ?? (tex = new Texture2D((int)rect.width, (int)rect.height)); private set => tex = value; }
		public Rect rect { get; private set; } = new Rect(0f, 0f, 100f, 100f);

		// 100 pixels per unit, as Unity's default import.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			var size = new Vector3(rect.width / 100f, rect.height / 100f, 0f);
			var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size) };
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
