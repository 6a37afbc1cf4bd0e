/*
 * Shows two spheres a short delay after activation, only if the extension is still requested then,
 * and hides them at once on deactivation.
 */
using UnityEngine;

public class Narrow : Default
{
	public GameObject LeftSphere;
	public GameObject RightSphere;

	public override void ActivateExtension(bool activate)
	{
		base.ActivateExtension(activate);
		if (activate) TaskScheduler.CreateTask(() => Enabled = Activated, DefaultDelay);
		else Enabled = false;
	}

	protected bool Enabled
	{
		set
		{
			LeftSphere.SetActive(value);
			RightSphere.SetActive(value);
		}
	}
}
