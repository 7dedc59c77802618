/*
 * ExportSpriteSheet is an empty component. CropTexture copies a rectangle of a texture's full-size
 * pixels into a new RGBA32 texture, first clamping the rectangle to the source's bounds.
 */
using UnityEngine;

public class ExportSpriteSheet : MonoBehaviour
{
}

internal static class Texture2DExtensions
{
	/// <summary>
	/// Crops the texture to the given rectangle, clamped to the source bounds.
	/// </summary>
	public static Texture2D CropTexture(this Texture2D pSource, int left, int top, int width, int height)
	{
		// A negative offset shrinks the size by the overhang; left -3 with width 10 becomes left 0
		// with width 7.
		if (left < 0)
		{
			width += left;
			left   = 0;
		}

		if (top < 0)
		{
			height += top;
			top     = 0;
		}

		if (left + width > pSource.width)
		{
			width = pSource.width - left;
		}

		if (top + height > pSource.height)
		{
			height = pSource.height - top;
		}

		// When the clamped rectangle is empty, null is returned instead of a texture.
		if (width <= 0 || height <= 0)
		{
			return null;
		}

		// Unity lays out GetPixels row by row from the bottom, so top counts rows up from the
		// bottom edge.
		Color[] sourcePixels = pSource.GetPixels(0);
		Texture2D cropped    = new Texture2D(width, height, TextureFormat.RGBA32, false);

		int pixelCount       = width * height;
		Color[] croppedPixels = new Color[pixelCount];
		int index            = 0;

		for (int y = 0; y < height; y++)
		{
			// Each row starts at its own offset; for a 64-wide source with top 2 and left 5, row 0
			// starts at index 133.
			int sourceIndex = (y + top) * pSource.width + left;
			for (int x = 0; x < width; x++)
			{
				croppedPixels[index++] = sourcePixels[sourceIndex++];
			}
		}

		cropped.SetPixels(croppedPixels);
		cropped.Apply();
		return cropped;
	}
}
