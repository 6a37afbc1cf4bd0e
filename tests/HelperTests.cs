/*
 * Checks the game's helper code one piece at a time: XML round trips of game data, clamping points
 * into a rectangle, turning a transform's up axis, finding the object under a screen point, the
 * growing wave and two effect scripts. Tests in the "Game" xUnit collection run one after another,
 * and xUnit disposes each test's instance afterwards, so Play.Rest runs after every test.
 */
using System;
using System.Linq;
using Assets.Scripts.DataStructures;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

/// <summary>
/// The helpers that the code offers its callers.
/// </summary>
[Collection("Game")]
public class HelperTests : IDisposable
{
    public void Dispose()
    {
        Play.Rest();
    }

    [Fact]
    public void SerializerWritesXmlAndReadsItBack()
    {
        // Assert.Equal below goes through GameData's Equals, so the round trip passes only if that
        // compares field values rather than references.
        var data = new GameData { State = GameState.Paused, Score = 42, BubblesCreated = 7 };
        var xml = Serializer.Serialize(data);
        Assert.Contains("<Score>42</Score>", xml);
        Assert.Equal(data, Serializer.Deserialize<GameData>(xml));
        // Input that opens with a DOCTYPE declaration is expected to be refused with
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Serializer.Deserialize<GameData>("<!DOCTYPE x []>" + xml));
    }

    [Fact]
    public void FrameLimitsAPointToItself()
    {
        var frame = new Frame(Vector2.zero, new Vector2(4, 4));
        // Each coordinate is clamped into 0..4, so 5 gives 4 and -3 gives 0; the Vector3 form
        // below clamps x and y alike and keeps z, turning (-1, 9, 7) into (0, 4, 7).
        Assert.Equal(new Vector2(4, 0), frame.Limit(new Vector2(5, -3)));
        Assert.Equal(new Vector3(0, 4, 7), frame.Limit(new Vector3(-1, 9, 7)));
    }

    [Fact]
    public void RotationHelperTurnsUpTowardsTheDirection()
    {
        var transform = new GameObject("Pointer").transform;
        RotationHelper.RotateByDirection(transform, new Vector2(1, 0));
        // rotation * Vector3.up is where the object's up axis points; LookAt below is expected to
        // point it away from the given direction.
        Assert.Equal(new Vector3(1, 0), transform.rotation * Vector3.up);
        RotationHelper.LookAt(transform, new Vector2(0, 1));
        Assert.Equal(new Vector3(0, -1), transform.rotation * Vector3.up);
        RotationHelper.RotateByDirectionTween(transform, new Vector2(-1, 0), 0);
        Assert.Equal(new Vector3(-1, 0), transform.rotation * Vector3.up);
        UnityEngine.Object.Destroy(transform.gameObject);
    }

    [Fact]
    public void RaycastHelperFindsWhatLiesUnderThePoint()
    {
        Play.StartLevel(LevelId.Easy);
        Play.EmptyField();
        var bubble = Play.Place(BubbleType.Apple, 4, 6);
        // Viewport fractions times 480 and 800 give pixels, which the camera's ScreenToWorldPoint
        // divides back out when the screen has that size.
        Func<float, float, Vector3> screen = (x, y) => Vector3.Scale(CameraHelper.Current.WorldToViewportPoint(new Vector3(x, y)), new Vector3(480, 800));
        Assert.Equal(bubble.transform, RaycastHelper.GetHitedTransform(screen(4.3f, 6)));
        Assert.Null(RaycastHelper.GetHitedTransform(screen(4, 10)));
    }

    [Fact]
    public void CreateWaveGrowsAndGoes()
    {
        Play.Find<InterfaceManager>().CreateWave(new Vector3(4, 6), 0.5f);
        var wave = Play.Find<InterfaceManager>().ActionScoreAnchor.FindChild("Wave(Clone)");
        Assert.Equal(20 * Vector3.one, wave.localScale);
        Play.Wait(0.4f);
        Assert.True(wave.localScale.x > 200);
        Play.Wait(0.2f);
        // == is used rather than Assert.Null because Unity-style Object equality reports a
        // destroyed object as null while the reference itself stays set.
        Assert.True(wave == null);
    }

    [Fact]
    public void EffectScriptsPassTheSpeedOnAndDropWhatMustNotShow()
    {
        var effect = new GameObject("Effect");
        var linked = new GameObject("Linked");
        var detach = NcDetachObject.Create(effect, linked);
        var received = new System.Collections.Generic.List<float>();
        detach.OnUpdateEffectSpeed(2, false);
        linked.AddComponent<Probe>().Received = received;
        // The first call came before the probe was added, so only this one, with bRuntime true, is
        // expected to be recorded.
        detach.OnUpdateEffectSpeed(2, true);
        Assert.Equal(new[] { 2f }, received);

        new GameObject("Preview").AddComponent<NcDontActive>();
        Host.Frame();
        Assert.Null(GameObject.FindObjectsOfType(typeof(NcDontActive)).FirstOrDefault());
        UnityEngine.Object.Destroy(effect);
        UnityEngine.Object.Destroy(linked);
    }

    private class Probe : NcEffectBehaviour
    {
        public System.Collections.Generic.List<float> Received;

        public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
        {
            Received.Add(fSpeedRate);
        }
    }
}
