/*
 * Pushes colliding bubbles out to this sphere's surface along the line from its center.
 */
using Assets.Scripts;
using UnityEngine;

public class SphereHardcoreCollider : Engine
{
	public float Radius;

	public void OnCollisionEnter(Collision collision)
	{
		var bubble = collision.collider.GetComponent<Bubble>();
		if (bubble == null) return;
		// The center distance is the radius plus half the bubble size: Radius 3 and size 1 give
		// 3.5.
		var radius = Radius + bubble.Size / 2;
		bubble.transform.position = transform.position + (bubble.transform.position - transform.position).normalized * radius;
	}
}
