/*
 * Destroys any bubble that collides with it, using the explosion from the score data for that one
 * bubble. Other colliders are ignored.
 */
using Assets.Scripts;
using UnityEngine;
using System.Collections.Generic;

public class RazorObject : Engine
{
	public void OnCollisionEnter(Collision collision)
	{
		var bubble = collision.collider.GetComponent<Bubble>();
		if (bubble == null) return;
		Game.DestroyBubbles(new List<Bubble> { bubble }, true, Game.GetActionScoreData(new[] { bubble }).Explosion);
	}
}
