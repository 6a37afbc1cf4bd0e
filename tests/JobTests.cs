/*
 * Drives the game end to end as a user would, through the Play and Host helpers: pressing named
 * buttons, tapping field positions, pressing keys and letting game time pass. It then checks the
 * screen's text in Play.Screen, the console output a press or tap returns, the saved profile file
 * and the static Profile. EndRound and Sprite are shared steps: one plays Easy to an end with a
 * chosen score, the other picks a named sprite under a panel. Tests in the "Game" collection run
 * one at a time and Play.Rest runs after each; those that give Profile progress or highscores
 * clear them at their end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the game, driven as a user drives it.
/// </summary>
[Collection("Game")]
public class JobTests : IDisposable
{
    public void Dispose()
    {
        Play.Rest();
    }

    private static string ProfileFile
    {
        get { return Path.Combine(Application.persistentDataPath, Settings.ProfilePath); }
    }

    /// <summary>
    /// Ends a round of Easy with the score given, by bursting the last two bubbles.
    /// </summary>
    private static void EndRound(int score)
    {
        Play.StartLevel(LevelId.Easy);
        Play.EmptyField();
        Play.Place(BubbleType.Strawberry, 1, 0.5f);
        Play.Place(BubbleType.Strawberry, 2, 0.5f);
        // Bursting the pair scores 2, as three bubbles score 3 in the tapping test, so the round
        // ends on exactly the score asked: EndRound(152) sets 150 first.
        Play.Game.GameData.Score = score - 2;
        Play.Tap(1, 0.5f);
        Play.Wait(2.5f);
    }

    private static UISprite Sprite(Component parent, string name)
    {
        // Single throws unless exactly one sprite under the parent has that name, so a missing or
        // doubled child fails the test here.
        return parent.GetComponentsInChildren<UISprite>().Single(i => i.name == name);
    }

    [Fact]
    public void StartUpShowsTheSplashThenStartsTheMusicAndAppliesTheProfile()
    {
        Assert.Contains("[SplashPanel] \"Loading\"", GameFixture.Splash);
        Assert.Contains("Saving:", GameFixture.StartUp);
        // These match the line AudioSource.Play writes, "Music: name, looped, volume v", so the
        // music is expected to loop at volume 0.5.
        Assert.Contains("Music: Waterflame", GameFixture.StartUp);
        Assert.Contains("looped, volume 0.5", GameFixture.StartUp);
        Assert.StartsWith("[StartPanel]", Play.Screen);
        // 0.03 at the starting performance setting; the settings test expects 0.02 after one step
        // to High, and a light intensity of 0.625 at 75% brightness against the 0.5 checked here.
        Assert.Equal(0.03f, Time.fixedDeltaTime);
        Assert.Equal(0.5f, Finder.FindObjectsOfType<Light>().Single(i => i.type == LightType.Directional).intensity);

        // SetLanguage is private, so it is reached by reflection; Application.systemLanguage and
        // the Android locale both answer from CurrentUICulture, so changing the culture and
        // calling it again switches the texts.
        var setLanguage = typeof(Engine).GetMethod("SetLanguage", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
            setLanguage.Invoke(null, null);
            Play.Press("SettingsButton");
            Assert.Contains("Музыка", Play.Screen);
        }
        finally
        {
            // Put back in finally so the tests after this one see English texts even when an
            // assertion above fails.
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            setLanguage.Invoke(null, null);
        }

        var label = new GameObject("Label").AddComponent<UILabel>();
        label.SetLocalizedText("%low% / %high%");
        Assert.Equal("Low / High", label.text);
        UnityEngine.Object.Destroy(label.gameObject);
    }

    [Fact]
    public void LevelListLocksLaterLevelsMarksTheCurrentOneAndShowsStars()
    {
        Profile.Progress = 2;
        Profile.Highscores[LevelId.Easy] = new[] { 250 }.ToList();
        // Profile was changed directly, not through the game, so the level panel is rebuilt before
        // it is shown.
        Play.Find<InterfaceManager>().RefreshLevelPanel();
        Play.Press("PlayButton");
        Play.Wait(0.5f);

        var screen = Play.Screen;
        // With Progress 2 the third button, Timer, is current and later ones are locked; Easy's
        // highscore of 250 is expected to give 2 of 3 stars.
        Assert.Contains("<NarrowLevelButton 0/3 stars> <EasyLevelButton 2/3 stars> <TimerLevelButton 0/3 stars current>", screen);
        Assert.Contains("<RandomSizeLevelButton 0/3 stars locked>", screen);
        var panel = Play.Find<PanelManager>().LevelPanel.transform;
        Assert.Equal(new Vector3(-140, 210), panel.FindChild("RandomSizeLevelButton").localPosition);
        Assert.Equal(GameColor.Green, Sprite(panel.FindChild("TimerLevelButton"), "Background").color);
        var easy = panel.FindChild("EasyLevelButton");
        // Earned stars show StarGold and the rest StarSilver: with 2 of 3, Star2 is gold and Star3
        // silver.
        Assert.Equal("StarGold", Sprite(easy, "Star2").spriteName);
        Assert.Equal("StarSilver", Sprite(easy, "Star3").spriteName);

        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[StartPanel]", Play.Screen);
        Profile.Highscores.Clear();
        Profile.Progress = 0;
    }

    [Fact]
    public void TappingABubbleBurstsItsGroupScoresAndRefills()
    {
        Play.StartLevel(LevelId.Easy);
        Assert.Contains("Go!", Play.Screen);
        Play.Wait(5);
        Assert.Equal(128, Game.Pool.Count);
        Assert.All(Game.Pool, i => Assert.InRange(i.transform.position.y, 0, 12));

        Play.EmptyField();
        Play.Bubbles(3, BubbleType.Strawberry);
        Play.Place(BubbleType.Apple, 7, 0.5f);
        // Leaves room for two more bubbles: after the three strawberries burst, the apple and two
        // new ones make the 3 counted below, the last of them a Gift.
        Play.Game.GameData.BubblesCreated = Play.Game.ActiveLevel.BubblesInGame - 2;
        var output = Play.Tap(2, 0.5f);
        Play.Wait(0.5f);

        Assert.Contains("Sound: Pop, volume 0.5", output);
        Assert.Equal(3, Play.Game.GameData.Score);
        Assert.Contains("[GamePanel] \"3\" \"/100\"", Play.Screen);
        Assert.Equal(3, Game.Pool.Count);
        Assert.Equal(BubbleType.Gift, Game.Pool.Last().Type);
    }

    [Fact]
    public void TheEndOfARoundMovesProgressOnSavesAndShowsTheScores()
    {
        Profile.Progress = 1;
        EndRound(152);

        // Ending Easy on 152 at Progress 1 is expected to open the next level and to save the
        // score under Easy in the profile file.
        Assert.Equal(2, Profile.Progress);
        Assert.Contains("Easy:152", File.ReadAllText(ProfileFile));
        // The score ranks #1 and is wrapped in [00ff00] colour tags; 152 earns 1 of 3 stars, so
        // Star1 is gold and Star2 silver.
        Assert.Contains("[ScorePanel 1/3 stars] \"[00ff00]#1[-]\" \"[00ff00]152[-]\" \"Menu\" \"Replay\" \"Rate\"", Play.Screen);
        Assert.Equal("StarGold", Sprite(Play.Find<PanelManager>().ScorePanel, "Star1").spriteName);
        Assert.Equal("StarSilver", Sprite(Play.Find<PanelManager>().ScorePanel, "Star2").spriteName);
        var monsters = Play.Find<MonstersManager>().Panels.Single(i => i.Displayed).GetComponentInChildren<UILabel>().text;
        // After a score of 152 the monsters' label is drawn only from these characters; the last
        // test expects a different set after a score of 10.
        Assert.All(monsters, i => Assert.Contains(i, "cdefijmpqs266CDEFIJMPQS"));
        Profile.Highscores.Clear();
        Profile.Progress = 0;
    }

    [Fact]
    public void ScorePanelRatesReplaysAndGoesToTheMenu()
    {
        EndRound(10);
        Assert.Contains("Open URL: market://details?id=", Play.Press("RateButton"));
        Play.Press("ReplayButton");
        Play.Wait(0.5f);
        Assert.Equal(GameState.Running, Play.Game.State);
        Assert.StartsWith("[GamePanel] \"0\"", Play.Screen);

        // Play.Rest between the two rounds, since Dispose only runs once the whole test is over.
        Play.Rest();
        EndRound(10);
        Play.Press("MenuButton");
        Assert.Equal(GameState.Ready, Play.Game.State);
        Assert.StartsWith("[LevelPanel]", Play.Screen);
        Profile.Highscores.Clear();
    }

    [Fact]
    public void PauseStopsTheRoundAndContinueResumesItLater()
    {
        Play.StartLevel(LevelId.Easy);
        Play.Wait(1);
        Play.Press("ScoreButton");
        Assert.StartsWith("[PausePanel]", Play.Screen);
        Assert.Equal(0, Time.timeScale);
        var positions = Game.Pool.Select(i => i.transform.position).ToList();
        Play.Wait(1);
        Assert.Equal(positions, Game.Pool.Select(i => i.transform.position));

        Play.Press("ShowScoresButton");
        // Opened from the pause, the score panel shows "-" for rank and score and an Exit button
        // instead of Menu, Replay and Rate.
        Assert.StartsWith("[ScorePanel 0/3 stars] \"-\" \"-\" \"Exit\" <ExitScoresButton>", Play.Screen);
        Play.Press("ExitScoresButton");
        Play.Press("ContinueButton");
        Assert.StartsWith("[GamePanel]", Play.Screen);
        // Continue brings the game panel back at once, but the round only runs again about 0.25 s
        // later.
        Assert.Equal(GameState.Paused, Play.Game.State);
        Play.Wait(0.25f);
        Assert.Equal(GameState.Running, Play.Game.State);

        Play.Key(KeyCode.Escape);
        Assert.Equal(GameState.Paused, Play.Game.State);
        Play.Key(KeyCode.Escape);
        Play.Wait(0.25f);
        Host.Broadcast("OnApplicationPause", true);
        Assert.Equal(GameState.Paused, Play.Game.State);
    }

    [Fact]
    public void RestartAndAbortAskFirst()
    {
        Play.StartLevel(LevelId.Easy);
        Play.Game.GameData.Score = 50;
        Play.Press("RestartButton");
        Assert.StartsWith("[ConfirmPanel] \"Restart the level?\"", Play.Screen);
        Play.Press("NoButton");
        Assert.StartsWith("[PausePanel]", Play.Screen);
        Play.Press("ContinueButton");
        Play.Wait(0.25f);
        Play.Press("RestartButton");
        Play.Press("YesButton");
        Play.Wait(2.5f);
        Assert.Equal(GameState.Running, Play.Game.State);
        Assert.Equal(0, Play.Game.GameData.Score);

        Play.Press("ScoreButton");
        Play.Press("AbortButton");
        Assert.StartsWith("[ConfirmPanel] \"Play another level?\"", Play.Screen);
        Play.Press("YesButton");
        Assert.Equal(GameState.Ready, Play.Game.State);
        Play.Wait(2.5f);
        Assert.StartsWith("[LevelPanel]", Play.Screen);
    }

    [Fact]
    public void SettingsStepTakeEffectAreSavedAndResetClearsProgress()
    {
        var audio = Play.Find<AudioPlayer>();
        Play.Press("SettingsButton");
        Play.Press("PerformanceButton");
        Play.Press("BrightnessButton");
        Play.Press("VolumeEffectsButton");
        Play.Press("VolumeMusicButton");
        Assert.Contains("[SettingsPanel] \"High / Physics\" \"Brightness / 75%\" \"Effects / 75%\" \"Music / 75%\"", Play.Screen);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Equal(0.625f, Finder.FindObjectsOfType<Light>().Single(i => i.type == LightType.Directional).intensity);
        Assert.Equal(0.75f, audio.EffectsSource.volume);
        Assert.Equal(0.75f, audio.MusicSource.volume);
        Assert.StartsWith("0;High;Brightness75;Volume75;Volume75", File.ReadAllText(ProfileFile));

        Profile.Progress = 3;
        Profile.Highscores[LevelId.Easy] = new[] { 5 }.ToList();
        Play.Press("ResetButton");
        Assert.StartsWith("[ConfirmPanel] \"Reset progress and highscores?\"", Play.Screen);
        Play.Press("YesButton");
        Assert.Equal(0, Profile.Progress);
        Assert.Empty(Profile.Highscores);
        Assert.StartsWith("[SettingsPanel]", Play.Screen);
        Play.Press("ExitSettingsButton");
        Assert.StartsWith("[StartPanel]", Play.Screen);

        Play.Press("SettingsButton");
        // Two more performance presses and four more of each level press are expected to end on
        // Medium and 50%, so the values go round rather than stopping at an end, where four
        // presses from 75% could not give 50%.
        foreach (var i in Enumerable.Range(0, 2)) Play.Press("PerformanceButton");
        foreach (var i in Enumerable.Range(0, 4)) Play.Press("BrightnessButton");
        foreach (var i in Enumerable.Range(0, 4)) Play.Press("VolumeEffectsButton");
        foreach (var i in Enumerable.Range(0, 4)) Play.Press("VolumeMusicButton");
        Assert.StartsWith("0;Medium;Brightness50;Volume50;Volume50", File.ReadAllText(ProfileFile));
    }

    [Fact]
    public void EscapeGoesBackOnEveryScreen()
    {
        Play.Press("PlayButton");
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[StartPanel]", Play.Screen);
        Play.Press("SettingsButton");
        Play.Press("ResetButton");
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[SettingsPanel]", Play.Screen);
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[StartPanel]", Play.Screen);

        Play.StartLevel(LevelId.Easy);
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[PausePanel]", Play.Screen);
        Play.Press("PauseSettingsButton");
        // Settings opened from the pause keep Reset locked, and Escape goes back to the pause
        // rather than to the start screen.
        Assert.Contains("<ResetButton locked>", Play.Screen);
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[PausePanel]", Play.Screen);
        Play.Press("ShowScoresButton");
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[PausePanel]", Play.Screen);
        Play.Key(KeyCode.Escape);
        Assert.StartsWith("[GamePanel]", Play.Screen);
    }

    [Fact]
    public void AnErrorOpensTheDialogWhoseNoQuitsAndYesMailsTheReportFirst()
    {
        try
        {
            // The T key is expected to raise a test exception that puts the game into its error
            // state and opens the report dialog.
            Play.Key(KeyCode.T);
            Assert.Equal(GameState.Error, Play.Game.State);
            Assert.StartsWith("[ConfirmPanel] \"Something went wrong. Send a report?\"", Play.Screen);
            var output = Play.Press("NoButton");
            Assert.Contains("Application.Quit", output);
            Assert.DoesNotContain("mailto:", output);

            Play.Key(KeyCode.T);
            output = Play.Press("YesButton");
            // The report goes out as a mailto address whose body is URL-encoded, %3A for a colon
            // and %20 for a space, and includes the system details.
            Assert.Contains("Open URL: mailto:?subject=Exception&body=System.ApplicationException%3A%20Test%20exception", output);
            Assert.Contains("SystemInfo%3A%20operatingSystem%3D", output);
            Assert.Contains("Application.Quit", output);
            Assert.True(Host.QuitRequested);
        }
        finally
        {
            // The dialog's handlers stay on the buttons, as the game quits after them.
            var handlers = typeof(GameButton).GetField("MouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // MouseDown is private, so it is set by reflection; empty actions keep later presses
            // of Yes and No in other tests from quitting or mailing a report.
            handlers.SetValue(Play.Find<InterfaceManager>().YesButton, (Action)(() => { }));
            handlers.SetValue(Play.Find<InterfaceManager>().NoButton, (Action)(() => { }));
        }
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Assert.Contains("Application.Quit", Play.Press("QuitButton"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void MonstersShowOnMenusAndAreSadAfterAFailure()
    {
        Play.Find<PanelManager>().ShowPanel(IngamePanel.Start);
        var shown = Play.Find<MonstersManager>().Panels.Single(i => i.Displayed);
        // On a menu exactly one monster panel is shown, placed at the left or right, with a label
        // of 1 to 3 characters.
        Assert.Contains(shown.PanelTweenPosition, new[] { PanelTweenPosition.Left, PanelTweenPosition.Right });
        Assert.InRange(shown.GetComponentInChildren<UILabel>().text.Length, 1, 3);

        EndRound(10);
        var monsters = Play.Find<MonstersManager>().Panels.Single(i => i.Displayed).GetComponentInChildren<UILabel>().text;
        // After a round ending on 10, the label is drawn from a different character set than after
        // 152.
        Assert.All(monsters, i => Assert.Contains(i, "bmnortuvx1389BMNORTUVX"));
        Profile.Highscores.Clear();
    }
}
