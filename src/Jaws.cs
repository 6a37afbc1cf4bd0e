/*
 * Closes two jaw parts in step with the game clock. After a short delay the parts are shown if the
 * extension is still requested. Then, every 4 seconds, they tween toward their end positions in
 * proportion to the time used.
 */
using Assets.Scripts.Helpers;
using UnityEngine;

public class Jaws : Default
{
	public GameObject LeftPart;
	public GameObject RightPart;

	public Vector3 LeftPartStartPosition;
	public Vector3 LeftPartEndPosition;

	public Vector3 RightPartStartPosition;
	public Vector3 RightPartEndPosition;

	public override void ActivateExtension(bool activate)
	{
		base.ActivateExtension(activate);

		if (activate)
		{
			TaskScheduler.CreateTask(() =>
				{
					// A deactivation during the delay keeps the jaws off and the loop unstarted.
					Enabled = Activated;
					DoAction();
				}, DefaultDelay);
		}
		else Enabled = false;
	}

	public void MoveTeeth()
	{
		// This is the fraction of the timeout already used. With a 60 second timeout and 15
		// seconds left it is 0.75, placing each part three quarters of the way to its end.
		var percent = 1 - TimeLeftInPercents;
		if (percent > 1.2f) Enabled = false;

		if (Game.Pool.Count > 0)
		{
			Game.Pool[0].rigidbody.AddForce(Vector3.zero);
		}

		TweenPosition.Begin(LeftPart, 1, LeftPartStartPosition + (LeftPartEndPosition - LeftPartStartPosition) * percent);
		TweenPosition.Begin(RightPart, 1, RightPartStartPosition + (RightPartEndPosition - RightPartStartPosition) * percent);
	}

	private void DoAction()
	{
		// Deactivation hides the left part, which stops the rescheduled loop at its next step.
		if (!Enabled) return;
		MoveTeeth();
		TaskScheduler.CreateTask(DoAction, 4);
	}

	private bool Enabled
	{
		get { return LeftPart.activeSelf; }
		set
		{
			LeftPart.SetActive(value);
			RightPart.SetActive(value);
		}
	}

	private static float TimeLeftInPercents
	{
		get { return Timer.TimeLeft / Game.Timeout; }
	}
}
