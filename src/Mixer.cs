/*
 * Spins its object about the z axis at Speed degrees per second.
 */
using UnityEngine;

public class Mixer : MonoBehaviour
{
	public float Speed;

	public void FixedUpdate()
	{
		transform.Rotate(0, 0, Time.deltaTime * Speed);
	}
}
