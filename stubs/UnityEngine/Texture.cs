// Plain stand-in of Unity's textures: sizes and pixels; Texture2D.EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public partial class Texture
	{
		int _width;
		int _height;

		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
	}

	public partial class RenderTexture
	{
		/// <summary>
		/// depth is ignored and only the size is kept, whereas Unity makes a depth buffer of that
		/// depth.
		/// </summary>
		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public partial class Texture2D
	{
		Color[] _pixels;

		internal Texture2D() { }

		/// <summary>
		/// format and mipmap are ignored: pixels are held as Color values with no mip levels,
		/// whereas Unity stores the chosen format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
		}

		// rows from the bottom up, as Unity keeps them
		Color[] Pixels {
			get {
				if (_pixels == null || _pixels.Length != width * height) _pixels = new Color[width * height];
				return _pixels;
			}
		}

		// reads from the screen, which is blank: the area turns black
		public void ReadPixels(Rect source, int destX, int destY) {
			Color[] px = Pixels;
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height); y++) {
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + (int)source.width, width); x++) px[y * width + x] = new Color(0f, 0f, 0f, 1f);
			}
		}

		public byte[] EncodeToPNG() {
			int w = width, h = height, k = 0;
			Color[] px = Pixels;
			var raw = new byte[(w * 4 + 1) * h];
			for (int y = h - 1; y >= 0; y--) {
				raw[k++] = 0;
				for (int x = 0; x < w; x++) {
					Color c = px[y * w + x];
					raw[k++] = Byte(c.r);
					raw[k++] = Byte(c.g);
					raw[k++] = Byte(c.b);
					raw[k++] = Byte(c.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)w);
			BigEndian(ihdr, 4, (uint)h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float f) { return (byte)Math.Clamp((int)Math.Round(f * 255f), 0, 255); }

		static void BigEndian(byte[] b, int at, uint v) {
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data) {
			var b = new byte[data.Length + 12];
			BigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < data.Length + 8; i++) {
				crc ^= b[i];
				for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, data.Length + 8, ~crc);
			s.Write(b, 0, b.Length);
		}
	}
}
