// Stand-in for the HSBColor helper script (no registry serves it): a colour as hue, saturation and brightness
// (each 0 to 1), converted from and to RGB for real.
using System;
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public static HSBColor FromColor(Color c)
	{
		float max = Math.Max(c.r, Math.Max(c.g, c.b)), d = max - Math.Min(c.r, Math.Min(c.g, c.b));
		float sector = d == 0 ? 0 : max == c.r ? ((c.g - c.b) / d + 6) % 6 : max == c.g ? (c.b - c.r) / d + 2 : (c.r - c.g) / d + 4;
		return new HSBColor { h = sector / 6, s = max == 0 ? 0 : d / max, b = max, a = c.a };
	}

	public Color ToColor()
	{
		float sector = (h % 1 + 1) % 1 * 6, f = sector - (int)sector;
		float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
		return (int)sector switch
		{
			0 => new Color(b, t, p, a),
			1 => new Color(q, b, p, a),
			2 => new Color(p, b, t, a),
			3 => new Color(p, q, b, a),
			4 => new Color(t, p, b, a),
			_ => new Color(b, p, q, a),
		};
	}
}
