// Stand-in for the NGUI interface kit's tweens: each moves a value of its object from where it is
// to the target over the duration, on the clock that the time scale does not touch.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	private float _duration;
	private float _startTime;
	private bool _running;

	public void Update()
	{
		if (!_running) return;
		var factor = _duration <= 0 ? 1 : Mathf.Clamp((Time.realtimeSinceStartup - _startTime) / _duration, 0, 1);
		Sample(factor);
		_running = factor < 1;
	}

	protected abstract void Sample(float factor);

	/// <summary>
	/// Adds the tween to the object or reuses the one there; a duration of 0 sets the target at once.
	/// </summary>
	protected static T Begin<T>(GameObject go, float duration, Action<T> setUp) where T : UITweener, new()
	{
		var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		setUp(tween);
		tween._duration = duration;
		tween._startTime = Time.realtimeSinceStartup;
		tween._running = true;
		if (duration <= 0) tween.Update();
		return tween;
	}

	/// <summary>
	/// The widget of the object, else the first one below it.
	/// </summary>
	protected UIWidget Widget
	{
		get { return GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>(); }
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = factor >= 1 ? to : Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, i => { i.from = go.transform.localPosition; i.to = pos; });
	}
}

public class TweenScale : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localScale = factor >= 1 ? to : Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, i => { i.from = go.transform.localScale; i.to = scale; });
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from;
	public Quaternion to;

	protected override void Sample(float factor) { transform.localRotation = factor >= 1 ? to : Quaternion.Slerp(from, to, factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		return Begin<TweenRotation>(go, duration, i => { i.from = go.transform.localRotation; i.to = rot; });
	}
}

public class TweenAlpha : UITweener
{
	public float from;
	public float to;

	protected override void Sample(float factor)
	{
		var widget = Widget;
		if (widget != null) widget.alpha = factor >= 1 ? to : from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		return Begin<TweenAlpha>(go, duration, i => { i.from = i.Widget == null ? 1 : i.Widget.alpha; i.to = alpha; });
	}
}

/// <summary>
/// Tweens the colour of the object's widget, or else of its light.
/// </summary>
public class TweenColor : UITweener
{
	public Color from;
	public Color to;

	private Color Value
	{
		get
		{
			var widget = Widget;
			var light = GetComponent<Light>();
			return widget != null ? widget.color : light != null ? light.color : Color.white;
		}
		set
		{
			var widget = Widget;
			var light = GetComponent<Light>();
			if (widget != null) widget.color = value;
			else if (light != null) light.color = value;
		}
	}

	protected override void Sample(float factor) { Value = factor >= 1 ? to : Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		return Begin<TweenColor>(go, duration, i => { i.from = i.Value; i.to = color; });
	}
}
