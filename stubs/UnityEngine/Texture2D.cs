// Stand-in for Unity's UnityEngine.Texture2D: an RGB24 image in memory. There is no screen here, so
// ReadPixels reads black; EncodeToPNG writes a real PNG of the pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		byte[] m_Pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new byte[width * height * 3];
		}

		// Copies the rectangle of the (black) screen into the texture at (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int px = destX + x, py = destY + y;
					if (px < width && py < height)
						Array.Clear(m_Pixels, (py * width + px) * 3, 3);
				}
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				// Unity's rows run bottom-up; PNG rows run top-down, each after a filter byte 0.
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					z.Write(m_Pixels, y * width * 3, width * 3);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBE(header, 0, (uint)width);
			WriteBE(header, 4, (uint)height);
			header[8] = 8;   // bit depth
			header[9] = 2;   // colour type RGB
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[12 + data.Length];
			WriteBE(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			WriteBE(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length));
			s.Write(buf, 0, buf.Length);
		}

		static void WriteBE(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static uint Crc32(byte[] b, int offset, int count)
		{
			uint c = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
			{
				c ^= b[i];
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
			}
			return ~c;
		}
	}
}
