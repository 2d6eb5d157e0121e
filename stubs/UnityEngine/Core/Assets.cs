// Stand-in for UnityEngine's TextAsset, Sprite, Texture and Texture2D (engine not available here): art is blank; a
// texture reads and writes PNG (BigGustave).
using System;
using System.Text;
using BigGustave;

namespace UnityEngine
{
	internal static class Assets
	{
		// A blank asset of a constructible engine-object type, named as given; null for abstract types.
		internal static Object Placeholder(Type type, string name)
		{
			if (type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			Object asset;
			try { asset = (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return null; }
			asset.name = name;
			return asset;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public string text => new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The format and mip chain are ignored: pixels are always kept as Color.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length != blockWidth * blockHeight || x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture2D.SetPixels: size of data is wrong");
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, m_Pixels, (y + row) * width + x, blockWidth);
		}

		public Color[] GetPixels() => (Color[])m_Pixels.Clone();
		/// <summary>
		/// Does nothing here; Unity uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// A PNG gives the size and pixels (its rows run top down, the engine's bottom up); other data leaves the texture as it was.
		public bool LoadImage(byte[] data)
		{
			Png png;
			// Only PNG loads here; Unity's LoadImage also reads JPG, which this stub rejects.
			try { png = Png.Open(data); }
			catch (Exception) { return false; }
			width = png.Width;
			height = png.Height;
			m_Pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					m_Pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var png = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = m_Pixels[y * width + x];
					png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
				}
			return png.Save();
		}
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		/// <summary>
		/// Keeps only the texture's name; the rect, pivot and pixels per unit are ignored, unlike
		/// Unity's Sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { name = texture != null ? texture.name : "" };

		internal static Sprite Blank(string name) => new Sprite { name = name };
	}
}
