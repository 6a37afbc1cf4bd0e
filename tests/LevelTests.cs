/*
 * Starts one level per test through Play, which drives the shared scene by pressing buttons and
 * advancing simulated time, then checks that level's rule by reading positions, sizes, colours,
 * Game.Pool and Game.State. Tests that need their own bubbles call Play.EmptyField first, which
 * marks every bubble of the level as already created so none are refilled, then Play.Place puts
 * bubbles at field coordinates and adds them to Game.Pool. Waits within a test add up, so each
 * check counts from the start of the level.
 */
using System;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the levels, each played as a round.
/// </summary>
[Collection("Game")]
public class LevelTests : IDisposable
{
    /// <summary>
    /// Play.Rest lets pending tasks run, cleans up the game, deactivates the level and returns to
    /// the Start panel, so the next test in the shared scene does not start from this one's state.
    /// </summary>
    public void Dispose()
    {
        Play.Rest();
    }

    /// <summary>
    /// Single throws if the active level has no child of that name or more than one, so a renamed
    /// or duplicated part fails the test here.
    /// </summary>
    private static Transform Child(string name)
    {
        return Play.Game.ActiveLevel.GetComponentsInChildren<Transform>().Single(i => i.name == name);
    }

    [Fact]
    public void TimerBarTurnsYellowThenFlashesAndEndsTheRound()
    {
        // The screen shows the 60-second start. After 10 seconds about 50 are left, and a
        // 20-second bonus would give 70, yet the assertion requires about 60.
        Play.StartLevel(LevelId.Timer);
        Assert.Contains("You have / 60 / seconds!", Play.Screen);
        var timer = Play.Find<Timer>();
        Play.Wait(10);
        timer.AddTimeBonus(20);
        Assert.InRange(timer.TimeLeft, 59.9f, 60);

        // 36 more seconds leave about 24: the bar must be yellow with an x scale of 150 to 170.
        // After 10 more (about 14 left) the repeating tween must be on, and 15 more run past zero,
        // so Game.State must be back to Ready.
        Play.Wait(36);
        Assert.Equal(Color.yellow, timer.TimerSprite.color);
        Assert.InRange(timer.TimerSprite.transform.localScale.x, 150, 170);
        Play.Wait(10);
        Assert.True(timer.TweenRepeat.Enabled);
        Play.Wait(15);
        Assert.Equal(GameState.Ready, Play.Game.State);
    }

    [Fact]
    public void WaterLiftsBubblesAndRisesWithThem()
    {
        // The strawberry starts at y 0.5 with no other bubble in play; after 3 seconds it must be
        // above 2.5 and WaterCube's local y scale above 6.
        Play.StartLevel(LevelId.Water);
        Play.EmptyField();
        var bubble = Play.Place(BubbleType.Strawberry, 4, 0.5f);
        Play.Wait(3);
        Assert.True(bubble.transform.position.y > 2.5f);
        Assert.True(Child("WaterCube").localScale.y > 6);
    }

    [Fact]
    public void NarrowSpheresPushBubblesOut()
    {
        // The level runs half a second before the apple is placed at 0.6, 5.3; within 0.1 seconds
        // it must be at least 1.99 from LeftSphere's centre.
        Play.StartLevel(LevelId.Narrow);
        Play.Wait(0.5f);
        var bubble = Play.Place(BubbleType.Apple, 0.6f, 5.3f);
        Play.Wait(0.1f);
        Assert.True(Vector2.Distance(bubble.transform.position, Child("LeftSphere").position) >= 1.99f);
    }

    [Fact]
    public void MixerPaddleSpins()
    {
        // The paddle's up vector is compared before and after one second; 80 to 100 degrees means
        // about a quarter turn.
        Play.StartLevel(LevelId.Mixer);
        var up = Child("Paddle").rotation * Vector3.up;
        Play.Wait(1);
        Assert.InRange(Vector3.Angle(up, Child("Paddle").rotation * Vector3.up), 80, 100);
    }

    [Fact]
    public void BlenderRazorsDestroyWhatTouchesThem()
    {
        // The apple at 7.5, 10 keeps a second bubble on the field. The strawberry is put 0.6 above
        // Blade1's centre and within 0.2 seconds must leave Game.Pool with the pop sound logged.
        Play.StartLevel(LevelId.Blender);
        Play.EmptyField();
        Play.Place(BubbleType.Apple, 7.5f, 10);
        var blade = Child("Blade1").position;
        var bubble = Play.Place(BubbleType.Strawberry, blade.x, blade.y + 0.6f);
        var output = Play.Wait(0.2f);
        Assert.DoesNotContain(bubble, Game.Pool);
        Assert.Contains("Sound: Pop", output);
    }

    [Fact]
    public void MagnetoMagnetsStayAndPullTheirColour()
    {
        // The two magnets must be at local 6,4 and 2,8, in that order, after a second. The
        // strawberry starting at x 7.5 must have moved below 6.4, while the apple at x 1 stays at
        // 1 to one decimal place.
        Play.StartLevel(LevelId.Magneto);
        Play.EmptyField();
        var strawberry = Play.Place(BubbleType.Strawberry, 7.5f, 0.5f);
        var apple = Play.Place(BubbleType.Apple, 1, 0.5f);
        Play.Wait(1);
        var magnets = Play.Game.ActiveLevel.GetComponentsInChildren<BubbleMagneto>().Select(i => i.transform.localPosition);
        Assert.Equal(new[] { new Vector3(6, 4), new Vector3(2, 8) }, magnets);
        Assert.True(strawberry.transform.position.x < 6.4f);
        Assert.Equal(1, apple.transform.position.x, 1);
    }

    [Fact]
    public void MagnetBubblesPullTheirColour()
    {
        // A Magneto blueberry sits at 0.5, 0.5; a plain blueberry at 7.5 must reach below x 6.5
        // within two seconds.
        Play.StartLevel(LevelId.Magnets);
        Play.EmptyField();
        Play.Place(BubbleType.Blueberry, 0.5f, 0.5f, BubbleAbility.Magneto);
        var blueberry = Play.Place(BubbleType.Blueberry, 7.5f, 0.5f);
        Play.Wait(2);
        Assert.True(blueberry.transform.position.x < 6.5f);
    }

    [Fact]
    public void JawsCloseAsTimeRuns()
    {
        // After 31 seconds LeftPart must be near local x 0. Turning the level on for 0.1 seconds
        // and off again must then hide LeftPart within 0.15 seconds.
        Play.StartLevel(LevelId.Jaws);
        Assert.Contains("Time bubbles hold the jaws!", Play.Screen);
        Play.Wait(31);
        Assert.InRange(Child("LeftPart").localPosition.x, -0.2f, 0.2f);

        var jaws = (Jaws)Play.Game.ActiveLevel;
        jaws.Active = true;
        Play.Wait(0.1f);
        jaws.Active = false;
        Play.Wait(0.15f);
        Assert.False(jaws.LeftPart.activeSelf);
    }

    [Fact]
    public void HardStonesCannotBeTapped()
    {
        // The apple gives the second tap a target; the first tap lands on the stone at 4, 0.5,
        // which must stay in Game.Pool.
        Play.StartLevel(LevelId.Hard);
        Play.EmptyField();
        Play.Place(BubbleType.Apple, 0.5f, 0.5f);
        var stones = new[] { Play.Place(BubbleType.Shit, 4, 0.5f, BubbleAbility.Stone), Play.Place(BubbleType.Shit, 5, 0.5f, BubbleAbility.Stone) };
        Play.Tap(4, 0.5f);
        Assert.Contains(stones[0], Game.Pool);

        // Only stones left: nothing can be tapped, so the round ends.
        Play.Tap(0.5f, 0.5f);
        Assert.Equal(GameState.Ready, Play.Game.State);
    }

    [Fact]
    public void HealthAndManaDrainRefillAreClampedAndEndTheRound()
    {
        // Health starts in 120 to 127. Setting it to 1000 and scoring ten blueberries must leave
        // it at 127 to 128 and mana at 63 to 64. With mana set to 0.2, the round must end within
        // 0.1 seconds.
        Play.StartLevel(LevelId.HealthMana);
        Play.Wait(1);
        var healthMana = (HealthMana)Play.Game.ActiveLevel;
        Assert.InRange(healthMana.Health, 120, 127);
        healthMana.Health = 1000;
        Play.Game.GetActionScoreData(Play.Bubbles(10, BubbleType.Blueberry));
        Play.Wait(0.1f);
        Assert.InRange(healthMana.Health, 127, 128);
        Assert.InRange(healthMana.Mana, 63, 64);

        healthMana.Mana = 0.2f;
        Play.Wait(0.1f);
        Assert.Equal(GameState.Ready, Play.Game.State);
    }

    [Fact]
    public void DecaySplitsLargeBubblesIntoSmallerOnes()
    {
        // Three lemons of size 1.4 sit 1.3 apart in a row. After the tap, Game.Pool must hold a
        // bubble of size 1.15, 0.25 less than the tapped ones.
        Play.StartLevel(LevelId.Decay);
        Play.EmptyField();
        var large = new[] { Play.Place(BubbleType.Lemon, 2, 0.7f), Play.Place(BubbleType.Lemon, 3.3f, 0.7f), Play.Place(BubbleType.Lemon, 4.6f, 0.7f) };
        foreach (var bubble in large) bubble.Size = 1.4f;
        // The last group on the field: its children keep the round going.
        Play.Tap(2, 0.7f);
        Play.Wait(0.2f);
        Assert.Equal(GameState.Running, Play.Game.State);
        Assert.Contains(Game.Pool, i => Math.Abs(i.Size - 1.15f) < 0.001f);

        // ToList copies the pool first, because removing from Game.Pool while enumerating it would
        // throw.
        foreach (var bubble in Game.Pool.ToList())
        {
            Game.Pool.Remove(bubble);
            bubble.gameObject.SetActive(false);
        }
        // The grape stays as the only other bubble; after the two size-0.65 lemons burst,
        // Game.Pool must hold exactly one bubble, so no smaller ones appear.
        Play.Place(BubbleType.Grape, 7, 0.5f);
        var small = new[] { Play.Place(BubbleType.Lemon, 2, 0.4f), Play.Place(BubbleType.Lemon, 2.7f, 0.4f) };
        foreach (var bubble in small) bubble.Size = 0.65f;
        Play.Tap(2, 0.4f);
        Assert.Single(Game.Pool);
    }

    [Fact]
    public void RandomSizeBubblesDifferInSize()
    {
        // After three seconds of drops every size must lie in 0.65 to 1.39, with more than ten
        // distinct sizes.
        Play.StartLevel(LevelId.RandomSize);
        Play.Wait(3);
        Assert.All(Game.Pool, i => Assert.InRange(i.Size, 0.65f, 1.39f));
        Assert.True(Game.Pool.Select(i => i.Size).Distinct().Count() > 10);
    }
}
