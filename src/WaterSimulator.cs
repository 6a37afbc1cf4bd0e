/*
 * Pushes each bubble up with a buoyant force based on how much of its sphere lies below the water
 * line. The volume they displace in total then raises the water cube. The water surface is
 * frame.Min.y plus _waterDepth, and _waterDepth is half the cube's y scale.
 */
using Assets.Scripts.Helpers;
using System.Collections.Generic;
using System;
using UnityEngine;


public class WaterSimulator : MonoBehaviour {

    public float WaterDepth;
    public float WaterDensity;
    public Transform WaterCube;
    private float _waterDepth;

    public void Start() {
        SetWaterLevel();
    }

    public void SimulateWater(List<Bubble> bubbles, Frame frame) {
        var volume = 0f;

        foreach (var bubble in bubbles) {
            var r = bubble.transform.localScale.x / 2;
            // Water surface minus the bubble's bottom (its centre minus r) gives how deep the
            // bubble is submerged.
            var h = frame.Min.y + _waterDepth + r - bubble.transform.position.y;
            if (h <= 0) { continue; }
            // Clamp to the diameter. For r=1 and h=2, the cap is π/3·4·(3−2)=4π/3, which is the
            // whole sphere.
            h = Math.Min(h, 2 * r);
            var sphereSegmentVolume = CalcSphereSegmentVolume(r, h);
            // Density times 9.8 times the submerged volume gives the upward force.
            var force = WaterDensity * 9.8f * sphereSegmentVolume;

            bubble.gameObject.rigidbody.AddForce(new Vector3(0, force, 0));
            volume += sphereSegmentVolume;
        }

        SetWaterLevel(volume/8);
    }

    private static float CalcSphereSegmentVolume(float r, float h) {
        return Mathf.PI / 3 * Mathf.Pow(h, 2) * (3 * r - h);
    }

    private void SetWaterLevel(float add = 0) {
        var scale = WaterCube.localScale;
        // The height always starts again from WaterDepth, so the volume from earlier calls does
        // not build up.
        scale.y = 2 * WaterDepth + add;
        _waterDepth = scale.y / 2;
        // _waterDepth changes at once, while the cube's visible scale tweens over 0.4 seconds.
        TweenScale.Begin(WaterCube.gameObject, 0.4f, scale);
    }
}
