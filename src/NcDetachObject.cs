/*
 * Attaches itself to a parent object and holds a linked object; when the effect speed changes at
 * runtime, it passes the new speed rate to that linked object.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public	GameObject	m_LinkGameObject = null;

	public	static	NcDetachObject	Create( GameObject parentObj, GameObject linkObject )
	{
		NcDetachObject ncComp = parentObj.AddComponent< NcDetachObject >();
		ncComp.m_LinkGameObject = linkObject;
		return	ncComp;
	}
	
	public override void OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime )
	{
		// Only runtime speed changes are forwarded.
		if (bRuntime)
		{
			AdjustSpeedRuntime( m_LinkGameObject, fSpeedRate );
		}
	}
}
