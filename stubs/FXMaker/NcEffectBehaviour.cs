// Stand-in for the FXMaker effect kit's base behaviour: effect speed handed down an object tree.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	/// <summary>
	/// Hands the speed to each effect behaviour of the object and its children.
	/// </summary>
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		foreach (var effect in target.GetComponentsInChildren<NcEffectBehaviour>()) effect.OnUpdateEffectSpeed(fSpeedRate, true);
	}
}
