/*
 * On each physics step, pulls every other pooled bubble of the chosen type toward this one. It
 * then tweens this bubble's up axis toward the sum of the pull directions.
 */
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class BubbleMagneto : Engine {
    public BubbleType BubbleType;
    public float Power;

    public void FixedUpdate()
    {
        var direction = new Vector3();

        var bubbles = Game.Pool
                          .Where(i => i.Type == BubbleType && i.gameObject != gameObject);

        foreach (var bubble in bubbles)
        {
            var otherDestination = bubble.transform.position;

            var otherDirection = (transform.position - otherDestination).normalized;

            var distance = Vector2.Distance(transform.position, otherDestination);
            // Bubbles closer than 1.05 times the mean of the two x scales are skipped; with scales
            // 1 and 1 the threshold is 1.05.
            var distanceThreshold = 1.05*(bubble.transform.localScale.x + transform.localScale.x)/2; // 1.05 — запас

            if (distance < distanceThreshold) continue;

            // The force points from the other bubble toward this one, scaled by Power over
            // distance, so a bubble twice as far gets half the pull.
            bubble.rigidbody.AddForce(Power * otherDirection / distance);

            direction += otherDirection/distance; 
        }

        if (direction == Vector3.zero) return;

        RotationHelper.RotateByDirectionTween(transform, direction, 0.4f);
    }
}
