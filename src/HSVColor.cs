using UnityEngine;

/// <summary>
/// Converts hue, saturation and value to an RGB colour.
/// </summary>
public static class HSVColor {

	/// <summary>
	/// Hue in degrees [0, 360): 0 red, 120 green, 240 blue. Saturation and value in [0, 1]; alpha is 1.
	/// </summary>
	public static Color HSVToRGB(float hue, float saturation, float value)
	{
		float chroma = value * saturation;
		float sector = hue / 60f;
		float x = chroma * (1f - Mathf.Abs(sector % 2f - 1f));
		float r = 0f, g = 0f, b = 0f;
		if (sector < 1f) { r = chroma; g = x; }
		else if (sector < 2f) { r = x; g = chroma; }
		else if (sector < 3f) { g = chroma; b = x; }
		else if (sector < 4f) { g = x; b = chroma; }
		else if (sector < 5f) { r = x; b = chroma; }
		else { r = chroma; b = x; }
		float grey = value - chroma;
		return new Color(r + grey, g + grey, b + grey, 1f);
	}
}
