// Stand-in for the GoKit tween plug-in (no registry serves it): only Go.to and the TweenConfig members that the
// scripts call. The tweens are real: position (absolute or relative), uniform scale and material colour move
// over game time with quad easing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum EaseType { Linear, QuadIn, QuadOut, QuadInOut }

public class TweenConfig
{
	internal EaseType easeType;
	internal Vector3? endPosition;
	internal bool relative;
	internal float? endScale;
	internal Color? endColor;

	public TweenConfig setEaseType(EaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public TweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		endPosition = endValue;
		relative = isRelative;
		return this;
	}

	public TweenConfig scale(float endValue)
	{
		endScale = endValue;
		return this;
	}

	public TweenConfig materialColor(Color endValue)
	{
		endColor = endValue;
		return this;
	}
}

public static class Go
{
	class Tween
	{
		public Transform target;
		public TweenConfig config;
		public float duration, elapsed;
		public Vector3 fromPosition, toPosition, fromScale;
		public Color fromColor;
	}

	static readonly List<Tween> tweens = new List<Tween>();

	public static void to(Transform target, float duration, TweenConfig config)
	{
		var tween = new Tween { target = target, config = config, duration = duration, fromPosition = target.position, fromScale = target.localScale };
		tween.toPosition = config.relative ? tween.fromPosition + config.endPosition.Value : config.endPosition.GetValueOrDefault();
		if (config.endColor != null) tween.fromColor = target.renderer.material.color;
		tweens.Add(tween);
	}

	/// <summary>Moves every tween on by this frame's time; the player loop calls it once a frame.</summary>
	internal static void Tick()
	{
		foreach (var t in tweens.ToList())
		{
			if (!t.target)
			{
				tweens.Remove(t);
				continue;
			}
			t.elapsed = Math.Min(t.duration, t.elapsed + Time.deltaTime);
			float x = t.duration > 0 ? t.elapsed / t.duration : 1f;
			float k = t.config.easeType switch
			{
				EaseType.QuadIn => x * x,
				EaseType.QuadOut => x * (2 - x),
				EaseType.QuadInOut => x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x),
				_ => x,
			};
			if (t.config.endPosition != null) t.target.position = Vector3.Lerp(t.fromPosition, t.toPosition, k);
			if (t.config.endScale is float s) t.target.localScale = Vector3.Lerp(t.fromScale, Vector3.one * s, k);
			if (t.config.endColor is Color c) t.target.renderer.material.color = Color.Lerp(t.fromColor, c, k);
			if (t.elapsed >= t.duration) tweens.Remove(t);
		}
	}
}
