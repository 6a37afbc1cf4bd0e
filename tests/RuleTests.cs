/*
 * Checks scoring, explosions, tap targets, bubble creation, the target label, highscore ranking,
 * the profile file and level validation, mostly by calling Game, InterfaceManager and Profile
 * directly instead of playing a round. Score activates a level and passes bubbles laid out by
 * Play.Bubbles to GetActionScoreData, so the same abilities can score differently per level. Tests
 * that change statics such as Profile.Highscores, Profile settings or InterfaceManager.Retries set
 * them back before they end, and Dispose returns the shared scene to the Start panel.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.DataStructures;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
[Collection("Game")]
public class RuleTests : IDisposable
{
    /// <summary>
    /// Play.Rest cleans up the game and deactivates the active level after every test, including
    /// those that never start a round.
    /// </summary>
    public void Dispose()
    {
        Play.Rest();
    }

    /// <summary>
    /// The level is activated before scoring, so the result depends on both the level and the
    /// bubbles' abilities.
    /// </summary>
    private static ActionScoreData Score(LevelId level, params Bubble[] bubbles)
    {
        Play.Game.ActivateLevel(level, false);
        return Play.Game.GetActionScoreData(bubbles);
    }

    /// <summary>
    /// Play.Bubbles lays them out eight per row, from 0.5, 0.5 in steps of 1.
    /// </summary>
    private static Bubble[] Of(BubbleType type, BubbleAbility ability, int count)
    {
        return Play.Bubbles(count, type, ability);
    }

    [Fact]
    public void ActionScoresFollowTheAbilityAndTheLevel()
    {
        // Three skulls on SkullCrusher cost 30 points with an explosion of 20; one bomb with two
        // skulls gives +20 and 40 instead, while Bomberman scores the same set 0.
        const BubbleType s = BubbleType.Shit;
        var skulls = Score(LevelId.SkullCrusher, Of(s, BubbleAbility.Skull, 3));
        Assert.Equal(-30, skulls.Score);
        Assert.Equal(20, skulls.Explosion);
        var bomb = Score(LevelId.SkullCrusher, Of(s, BubbleAbility.Bomb, 1).Concat(Of(s, BubbleAbility.Skull, 2)).ToArray());
        Assert.Equal(20, bomb.Score);
        Assert.Equal(40, bomb.Explosion);
        Assert.Equal(0, Score(LevelId.Bomberman, Of(s, BubbleAbility.Bomb, 1).Concat(Of(s, BubbleAbility.Skull, 2)).ToArray()).Score);

        // One bubble of each of the four crystal abilities scores 250 on CrystalRush, with green
        // text naming the sapphire.
        var crystals = new[] { BubbleAbility.Sapphire, BubbleAbility.Emerald, BubbleAbility.Ruby, BubbleAbility.Ametist }.Select(i => Of(s, i, 1)[0]).ToArray();
        var rush = Score(LevelId.CrystalRush, crystals);
        Assert.Equal(250, rush.Score);
        Assert.Equal("[00ff00]%sapphire%!\r\n+250![-]", rush.Text);

        // A gift scores a multiple of 5 from 20 to 70; help scores 100; a single apple equals a
        // default ActionScoreData; ten apples give 20, shown as white 10 and green +10; forty give
        // 138.
        var gift = Score(LevelId.Easy, Of(BubbleType.Gift, BubbleAbility.Gift, 1)).Score;
        Assert.True(gift >= 20 && gift <= 70 && gift % 5 == 0);
        Assert.Equal(100, Score(LevelId.Easy, Of(BubbleType.Help, BubbleAbility.Help, 1)).Score);
        Assert.Equal(new ActionScoreData(), Score(LevelId.Easy, Of(BubbleType.Apple, BubbleAbility.None, 1)));
        var plain = Score(LevelId.Easy, Of(BubbleType.Apple, BubbleAbility.None, 10));
        Assert.Equal(20, plain.Score);
        Assert.Equal("[ffffff]10[-][00ff00]+10[-]", plain.Text);
        Assert.Equal(138, Score(LevelId.Easy, Of(BubbleType.Apple, BubbleAbility.None, 40)).Score);

        // LightSwitch is read after 0.1 seconds; ten bubbles of its type score 40, twice the 20
        // for ten of another type, picked as Grape or Orange, whichever is not lit.
        Play.Game.ActivateLevel(LevelId.Monkey, false);
        Play.Wait(0.1f);
        var lit = Play.Find<LightSwitch>().BubbleType;
        Assert.Equal(40, Score(LevelId.Monkey, Of(lit, BubbleAbility.None, 10)).Score);
        Assert.Equal(20, Score(LevelId.Monkey, Of(lit == BubbleType.Grape ? BubbleType.Orange : BubbleType.Grape, BubbleAbility.None, 10)).Score);

        // Ten time bubbles on Jaws add no points, only a text of ten seconds built with
        // Environment.NewLine. Assert.Throws needs exactly Exception, not a subclass, when a stone
        // is scored on Hard.
        var time = Score(LevelId.Jaws, Of(s, BubbleAbility.Time, 10));
        Assert.Equal(0, time.Score);
        Assert.Equal("[ffffff]+10\r\n%seconds%[-]".Replace("\r\n", Environment.NewLine), time.Text);
        Assert.Throws<Exception>(() => Score(LevelId.Hard, Of(s, BubbleAbility.Stone, 1)));
    }

    [Fact]
    public void OnlyBigBurstsMayBlowUp()
    {
        // In each of fifty calls four strawberries must not explode and twelve must, then twelve
        // apples must not; the twelve strawberries score with the red boom text.
        Play.Game.ActivateLevel(LevelId.Explosive, false);
        var four = Of(BubbleType.Strawberry, BubbleAbility.None, 4);
        var twelve = Of(BubbleType.Strawberry, BubbleAbility.None, 12);
        for (var i = 0; i < 50; i++)
        {
            Assert.False(Play.Game.RandomExplosion(four));
            Assert.True(Play.Game.RandomExplosion(twelve));
        }
        Assert.Equal("[ff0000]%boom%[-]", Play.Game.GetActionScoreData(twelve).Text);
        Assert.False(Play.Game.RandomExplosion(Of(BubbleType.Apple, BubbleAbility.None, 12)));
    }

    [Fact]
    public void ATapBurstsOnlyTouchingBubblesOfItsTypeAndAMissTakesTheNearestInReach()
    {
        // Strawberries sit at x 0.5, 1.5, 2.5 and 5.5, an apple at 3.5 and a lemon at 7.5. Tapping
        // 1.5 bursts the three touching strawberries, leaving the one at 5.5 and the apple first
        // in Game.Pool, and scores 3.
        Play.StartLevel(LevelId.Easy);
        Play.EmptyField();
        Play.Bubbles(3, BubbleType.Strawberry);
        var apart = Play.Place(BubbleType.Strawberry, 5.5f, 0.5f);
        var apple = Play.Place(BubbleType.Apple, 3.5f, 0.5f);
        Play.Place(BubbleType.Lemon, 7.5f, 0.5f);

        Play.Tap(1.5f, 0.5f);
        Assert.Equal(new[] { apart, apple }, Game.Pool.Take(2));
        Assert.Equal(3, Play.Game.GameData.Score);

        // A tap 0.9 above the apple's row leaves it; a tap 0.6 right of the lone strawberry bursts
        // it with a pop but adds no points.
        Play.Wait(0.5f);
        Play.Tap(apple.transform.position.x, 1.4f);
        Assert.Contains(apple, Game.Pool);
        Assert.Contains("Sound: Pop", Play.Tap(apart.transform.position.x + 0.6f, 0.5f));
        Assert.DoesNotContain(apart, Game.Pool);
        Assert.Equal(3, Play.Game.GameData.Score);
    }

    [Fact]
    public void TheLastBubbleIsAGiftAndAfterThreeFailuresOneBeforeItHelps()
    {
        // With BubblesCreated two short of the total, the next bubble is the second-last: not help
        // with Retries at 2, help with 3. The following one is the last and carries the Gift
        // ability.
        Play.StartLevel(LevelId.Easy);
        Play.EmptyField();
        var total = Play.Game.ActiveLevel.BubblesInGame;
        Play.Game.GameData.BubblesCreated = total - 2;
        InterfaceManager.Retries = 2;
        Play.Game.CreateBubble();
        Assert.NotEqual(BubbleType.Help, Game.Pool.Last().Type);
        Play.Game.GameData.BubblesCreated = total - 2;
        InterfaceManager.Retries = 3;
        Play.Game.CreateBubble();
        Assert.Equal(BubbleType.Help, Game.Pool.Last().Type);
        Play.Game.CreateBubble();
        Assert.Equal(BubbleAbility.Gift, Game.Pool.Last().Ability);
        InterfaceManager.Retries = 0;
    }

    [Fact]
    public void TheTargetMovesOnOnlyPastEachThreshold()
    {
        // Best 100 and score 100 give /100; best 101 gives /200; score 201 with best 0 gives /300;
        // best 301 gives /301.
        Play.Game.ActivateLevel(LevelId.Easy, false);
        var manager = Play.Find<InterfaceManager>();
        Func<int, int, string> target = (best, score) =>
        {
            Profile.Highscores[LevelId.Easy] = new[] { best }.ToList();
            Play.Game.GameData.Score = score;
            manager.UpdateTargetScore();
            return manager.TargetLabel.text;
        };
        Assert.Equal("/100", target(100, 100));
        Assert.Equal("/200", target(101, 0));
        Assert.Equal("/300", target(0, 201));
        Assert.Equal("/301", target(301, 0));
        Profile.Highscores.Clear();
    }

    [Fact]
    public void TheCurrentScoreIsRankedAndABadOneShowsOnTheTenthRow()
    {
        // The list of 200, 300, 500, 300 already holds the current 300: sorted as 500, 300, 300,
        // 200, the current is #2 in green among four rows.
        var manager = Play.Find<InterfaceManager>();
        Play.Game.ActivateLevel(LevelId.Easy, false);
        Profile.Highscores[LevelId.Easy] = new[] { 200, 300, 500, 300 }.ToList();
        manager.ShowCurrentScore(300, LevelId.Easy, 100, 200, 300);
        Assert.Equal(new[] { "#1", "[00ff00]#2[-]", "#3", "#4" }, manager.HighscoreIndex.text.Split(Environment.NewLine));

        // Range(10, 14) gives 10 to 23, plus 1 makes fifteen scores; the current 1 ranks #15 and
        // is shown green on the tenth row of both columns.
        Profile.Highscores[LevelId.Easy] = Enumerable.Range(10, 14).Concat(new[] { 1 }).ToList();
        manager.ShowCurrentScore(1, LevelId.Easy, 100, 200, 300);
        Assert.Equal("[00ff00]#15[-]", manager.HighscoreIndex.text.Split(Environment.NewLine)[9]);
        Assert.Equal("[00ff00]1[-]", manager.HighscoreScore.text.Split(Environment.NewLine)[9]);
        Profile.Highscores.Clear();
    }

    [Fact]
    public void TheProfileLineReadsBackAndAMissingFileIsWritten()
    {
        // The line holds progress, physics quality, brightness, two volumes, then level:scores
        // pairs; Initialize reads it and ToString must write it back unchanged. With the file
        // deleted and defaults set, Initialize writes the five settings alone.
        var file = Path.Combine(Application.persistentDataPath, Settings.ProfilePath);
        const string line = "3;High;Brightness25;Volume75;Volume0;Easy:120,90;Timer:5";
        File.WriteAllText(file, line);
        Profile.Highscores.Clear();
        Profile.Initialize();
        Assert.Equal(3, Profile.Progress);
        Assert.Equal(PhysXQuality.High, Profile.PhysXQuality);
        Assert.Equal(new[] { 120, 90 }, Profile.Highscores[LevelId.Easy]);
        Assert.Equal(line, Profile.ToString());

        File.Delete(file);
        Profile.Progress = 0;
        Profile.PhysXQuality = PhysXQuality.Medium;
        Profile.Brightness = Brightness.Brightness50;
        Profile.VolumeEffects = Profile.VolumeMusic = Volume.Volume50;
        Profile.Highscores.Clear();
        Profile.Initialize();
        Assert.Equal("0;Medium;Brightness50;Volume50;Volume50", File.ReadAllText(file));
    }

    [Fact]
    public void ALevelWithMismatchedParametersIsRefused()
    {
        // A Default level with three abilities logs the params message on the next frame; with
        // four abilities and a distribution of 25, 25, 25, 24, which sums to 99, Start throws
        // InvalidOperationException.
        var level = new GameObject("BadLevel").AddComponent<Default>();
        level.Abilities = new BubbleAbility[3];
        Assert.Contains("Incorret level params", Play.Output(Host.Frame));
        level.Abilities = new BubbleAbility[4];
        level.BubbleDistribution = new[] { 25, 25, 25, 24 };
        Assert.Throws<InvalidOperationException>(() => level.Start());
        UnityEngine.Object.Destroy(level.gameObject);
    }
}
