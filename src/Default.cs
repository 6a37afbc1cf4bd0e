public class Default : LevelBase
{
	/// <summary>
	/// The last activation or deactivation, for extensions that switch on after a delay.
	/// </summary>
	protected bool Activated;

	/// <summary>
	/// Children are enabled right away. Disabling waits DefaultDelay so the slide-out tween can
	/// finish, and it is skipped if the level was activated again during that time.
	/// </summary>
	public override void ActivateExtension(bool activate)
	{
		Activated = activate;
		if (activate) Enabled = true;
		else TaskScheduler.CreateTask(() => { if (!Active) Enabled = false; }, DefaultDelay);
	}

	private bool Enabled
	{
		set
		{
			for (var i = 0; i < transform.childCount; ++i)
			{
				transform.GetChild(i).gameObject.SetActive(value);
			}
		}
	}
}
