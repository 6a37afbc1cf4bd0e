/*
 * Base for levels. It checks that the bubble type, ability and distribution arrays agree. It shows
 * or hides the level by tweening it between the origin and a spot off screen, and calls the
 * subclass's ActivateExtension each time.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using System.Linq;

public abstract class LevelBase : Engine
{
	protected const float DefaultDelay = 0.2f;
	public LevelId Id;
	public int Progress;
	public int TargetScore1;
	public int TargetScore2;
	public int TargetScore3;
	public abstract void ActivateExtension(bool activate);
	public int BubblesInGame = 256;
	public int BubblesPerformanceLimit = 128;
	public float Timeout = -1;
	public BubbleType[] Bubbles =
	{
		BubbleType.Strawberry,
		BubbleType.Apple,
		BubbleType.Blueberry,
		BubbleType.Lemon
	};
	public BubbleAbility[] Abilities = new BubbleAbility[4];
	public int[] BubbleDistribution = new[] { 25, 25, 25, 25 };

	public void Start()
	{
		var assertString = string.Format("Incorret level params: {0}", Id);

		Contract.Assert(Bubbles.Length > 0, assertString);
		Contract.Assert(Bubbles.Length == Abilities.Length, assertString);
		// Distribution entries are percentages, one per bubble type, so they must sum to 100, like
		// the default four entries of 25.
		Contract.Assert(Bubbles.Length == BubbleDistribution.Length && BubbleDistribution.Sum() == 100, assertString);
	}

	public bool Active
	{
		get
		{
			// A level counts as active whenever it is not exactly at the hidden position,
			// including while it is still tweening.
			return transform.position != HiddenLevelPosition;
		}
		set
		{
			TweenPosition.Begin(gameObject, DefaultDelay, value ? Vector3.zero : HiddenLevelPosition);
			ActivateExtension(value);
		}
	}

	public void QuickHide()
	{
		// Moves instantly with no tween, then lets the extension switch off.
		transform.position = HiddenLevelPosition;
		ActivateExtension(false);
	}

	protected static Vector3 HiddenLevelPosition
	{
		// Worked out from the current camera on each read: the world x of the viewport's right
		// edge, negated, at height 0.
		get { return new Vector3(-CameraHelper.Current.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, 0); }
	}
		
}
