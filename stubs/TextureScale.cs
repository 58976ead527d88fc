// Stand-in for the texture-resize helper: a bilinear resize of a texture in place.
using System;
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width, h = tex.height;
		Color[] src = tex.GetPixels();
		var dst = new Color[newWidth * newHeight];
		// Corners map onto corners.
		float rx = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0f, ry = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0f;
		for (int y = 0; y < newHeight; y++)
		{
			float fy = y * ry;
			int y0 = (int)fy, y1 = Math.Min(y0 + 1, h - 1);
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float fx = x * rx;
				int x0 = (int)fx, x1 = Math.Min(x0 + 1, w - 1);
				float tx = fx - x0;
				Color a = src[y0 * w + x0], b = src[y0 * w + x1], c = src[y1 * w + x0], d = src[y1 * w + x1];
				dst[y * newWidth + x] = new Color(
					Lerp2(a.r, b.r, c.r, d.r, tx, ty), Lerp2(a.g, b.g, c.g, d.g, tx, ty),
					Lerp2(a.b, b.b, c.b, d.b, tx, ty), Lerp2(a.a, b.a, c.a, d.a, tx, ty));
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}

	static float Lerp2(float a, float b, float c, float d, float tx, float ty)
	{
		float r0 = a + (b - a) * tx, r1 = c + (d - c) * tx;
		return r0 + (r1 - r0) * ty;
	}
}
