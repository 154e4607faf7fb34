// Stand-in for UnityEngine's assets: Texture/Texture2D (LoadImage reads a PNG's size; no pixels are
// kept), Sprite and Gradient. Art missing from the game is a blank instance.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w;
		internal int h;

		public int width { get { return w; } }

		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) {
			w = width;
			h = height;
		}
	}

	public static class ImageConversion
	{
		static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		// Takes the size from the PNG header (IHDR); false when the data is not a PNG.
		public static bool LoadImage(this Texture2D tex, byte[] data) {
			if (data == null || data.Length < 24)
				return false;
			for (int i = 0; i < PngSignature.Length; i++) {
				if (data[i] != PngSignature[i])
					return false;
			}
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
				return false;
			tex.w = ReadInt(data, 16);
			tex.h = ReadInt(data, 20);
			return true;
		}

		static int ReadInt(byte[] data, int at) {
			return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}
	}

	public class Sprite : Object
	{
		Rect area;

		public Rect rect { get { return area; } }

		// As in Unity, a rectangle outside the texture is refused (logged, null).
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			if (texture == null || rect.x < 0f || rect.y < 0f || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height) {
				Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a "
					+ (texture == null ? "missing texture" : texture.width + "x" + texture.height + " texture"));
				return null;
			}
			Sprite sprite = new Sprite();
			sprite.area = rect;
			return sprite;
		}
	}

	[Serializable]
	public class Gradient
	{
		// A gradient with no keys set is white from end to end.
		public Color Evaluate(float time) {
			return Color.white;
		}
	}
}
