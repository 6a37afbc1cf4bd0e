/*
 * Recolors a shell and halo to a random one of four game colors at random intervals. It reports
 * the bubble type that matches the current color.
 */
using Assets.Scripts;
using Assets.Scripts.Enums;
using System;
using Assets.Scripts.Helpers;
using UnityEngine;

public class LightSwitch : Engine
{
	public GameObject Shell;
	public GameObject Halo;

	private readonly Color[] _colors = {
			                            GameColor.Red,
			                            GameColor.Green,
			                            GameColor.Blue,
										GameColor.Yellow,
		                            };

	private int _index;
	private float _timer;
	private float _randomDelay = 1;

	public void FixedUpdate()
	{
		// A zero timer means no switch has happened yet, so the first fixed step switches at once.
		// Later steps wait out the delay.
		if (Time.time - _timer <= _randomDelay && Math.Abs(_timer) >= Settings.Epsilon) return;
		Switch();
		_timer = Time.time;
		// The draw is divided by 10, so a draw of 17 waits 1.7 seconds.
		_randomDelay = new CryptoRandom().Next(10, 25) / 10f;
	}

	public BubbleType BubbleType
	{
		get
		{
			// Indices follow the order of _colors: red, green, blue, yellow.
			switch (_index)
			{
				case 0: return BubbleType.Strawberry;
				case 1: return BubbleType.Apple;
				case 2: return BubbleType.Blueberry;
				case 3: return BubbleType.Lemon;
				default: throw new Exception();
			}
		}
	}

	private void Switch()
	{
		_index = new CryptoRandom().Next(0, _colors.Length);

		var color = _colors[_index];
		TweenColor.Begin(Shell, 0.2f, color);
		TweenColor.Begin(Halo, 0.2f, color);
	}
}
