/*
 * Destroys the object it is attached to as soon as it wakes.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour
{
	void Awake()
	{
		Destroy( gameObject );
	}

	void OnEnable()
	{
	}
}
