// Stand-in for Android.Graphics: bitmaps decoded with StbImageSharp, colours, points and rectangles.
using System;
using System.IO;
using StbImageSharp;

namespace Android.Graphics {
	public class Bitmap {
		internal int[] Pixels;
		public int Width { get; internal set; }
		public int Height { get; internal set; }

		// As Android's, it throws for a point outside the bitmap.
		public int GetPixel(int x, int y) => (uint)x < Width && (uint)y < Height ? Pixels[y * Width + x] : throw new ArgumentException("x and y must be within the bitmap");

		internal Bitmap Scaled(int width, int height) {
			var scaled = new Bitmap { Width = width, Height = height, Pixels = new int[width * height] };
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) scaled.Pixels[y * width + x] = GetPixel(x * Width / width, y * Height / height);
			return scaled;
		}
	}

	public static class BitmapFactory {
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) {
			ImageResult image;
			try {
				image = ImageResult.FromStream(new MemoryStream(data, offset, length), ColorComponents.RedGreenBlueAlpha);
			} catch {
				return null;
			}
			var bitmap = new Bitmap { Width = image.Width, Height = image.Height, Pixels = new int[image.Width * image.Height] };
			for (int i = 0; i < bitmap.Pixels.Length; i++) {
				byte[] d = image.Data;
				bitmap.Pixels[i] = d[4 * i + 3] << 24 | d[4 * i] << 16 | d[4 * i + 1] << 8 | d[4 * i + 2];
			}
			return bitmap;
		}
	}

	public struct Color {
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public Color(int argb) {
			R = (byte)(argb >> 16);
			G = (byte)(argb >> 8);
			B = (byte)argb;
		}
	}

	public class PointF {
		public float X, Y;
		public PointF(float x, float y) {
			X = x;
			Y = y;
		}
	}

	public class Rect {
		internal int Right, Bottom;
		public int Height() => Bottom;
	}
}
