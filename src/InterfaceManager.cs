/*
 * Drives the in-game interface. It wires GameButton events to the pause, resume, restart, abort,
 * replay and quit flows, switches panels through PanelManager, and fills the level grid, the
 * highscore lists and the star ratings from Profile and Game state. Start runs a timed splash,
 * after which GameReady shows the start panel. One confirm panel with Yes and No buttons is shared
 * by several flows, so each flow calls UnsubscribeConfirmPanel before adding its own handlers.
 * Score popups and waves are placed by mapping a bubble's world position through the main camera's
 * viewport into the UI camera.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class InterfaceManager : Engine
{
    // Splash
    public UILabel SplashText;
    public GameObject ProgressBar;

    // Quit
    public GameButton QuitButton;
    public GameButton ExitLevelsButton;

    // Top panel
    public GameButton ScoreButton;
    public UILabel ScoreLabel;
    public UILabel TargetLabel;
    public GameButton RestartButton;

    // Pause
    public GameButton ContinueButton;
    public GameButton AbortButton;
    public GameButton ShowScoresButton;

    // Score
    public UISprite[] ScoreBackgrounds;
    public GameButton MenuButton;
    public GameButton ReplayButton;
    public PanelNavigationButton ExitScoresButton;
    public UILabel ConfirmMessage;
    public GameButton YesButton;
    public GameButton NoButton;
    public UILabel HighscoreIndex;
    public UILabel HighscoreScore;
    public Transform ActionScoreAnchor;
    public GameButton RateButton;
    /// <summary>
    /// Counts consecutive failed rounds: ShowCurrentScore adds one on a fail and zeroes it on a
    /// pass, and StartGame zeroes it.
    /// </summary>
    public static int Retries = 0;

    public void Start()
    {
        // Most actions fire on release, but ScoreButton pauses on press.
        QuitButton.MouseUp += Application.Quit;
        ExitLevelsButton.MouseUp += PanelManager.GoBack;
        ContinueButton.MouseUp += ResumeGame;
        AbortButton.MouseUp += TryStopGame;
        MenuButton.MouseUp += CompleteGame;
        RestartButton.MouseUp += TryRestartGame;
        ReplayButton.MouseUp += ReplayGame;
        ShowScoresButton.MouseUp += ShowHighscores;
        ScoreButton.MouseDown += PauseGame;

        RateButton.MouseUp += GoRate;

        RefreshLevelPanel();

        PanelManager.ShowPanelImmediately(IngamePanel.Splash);

        // The splash lasts 1 in debug mode and 4 otherwise. The progress bar fills in half a unit
        // less, e.g. 3.5 for a delay of 4, so it is full before GameReady shows the start panel.
        var delay = Settings.DebugMode ? 1 : 4;
        TaskScheduler.CreateTask(GameReady, delay);
        ShowSplash(delay - 0.5f);
    }

    private static void GoRate()
    {
        // Opens an external store link and changes no game state.
        Application.OpenURL("market://details?id=com.BrataNix.ActionBubbles&hl=en");
    }

    public void OnApplicationPause(bool pause)
    {
        // Only a running round is paused when the application goes to the background. Coming back
        // does nothing, so the player resumes from the pause panel.
        if (!pause || Game.State != GameState.Running)
        {
            return;
        }

        Engine.InterfaceManager.PauseGame();
    }

    public void UpdateScore()
    {
        ScoreLabel.SetLocalizedText(string.Format("{0}", Game.GameData.Score));
    }

    /// <summary>
    /// Picks the target shown after the score. It is the lowest star threshold not yet beaten by
    /// the best stored score or the current score, or the best score itself once that passes the
    /// third threshold. E.g. with targets 100/200/300, a best of 150 and a current score of 50,
    /// only the first target is beaten, so the label shows /200; with a best of 350 it shows /350.
    /// </summary>
    public void UpdateTargetScore()
    {
        int nextTargetScore;
        var currentHighscore = 0;
        // With no stored scores for the level, the best counts as 0.
        if (Profile.Highscores.ContainsKey(Game.ActiveLevel.Id))
        {
            currentHighscore = Profile.Highscores[Game.ActiveLevel.Id].Max();
        }

        if (currentHighscore > Game.ActiveLevel.TargetScore3)
        {
            nextTargetScore = currentHighscore;
        }
        else if (currentHighscore > Game.ActiveLevel.TargetScore2 || Game.GameData.Score > Game.ActiveLevel.TargetScore2)
        {
            nextTargetScore = Game.ActiveLevel.TargetScore3;
        }
        else if (currentHighscore > Game.ActiveLevel.TargetScore1 || Game.GameData.Score > Game.ActiveLevel.TargetScore1)
        {
            nextTargetScore = Game.ActiveLevel.TargetScore2;
        }
        else
        {
            nextTargetScore = Game.ActiveLevel.TargetScore1;
        }

        TargetLabel.SetLocalizedText(string.Format("/{0}", nextTargetScore));
    }

    /// <summary>
    /// Shows the end-of-round score panel: the top ten stored scores with the new score written in
    /// green at its rank. The colors, stars and monsters then follow whether the first target was
    /// reached.
    /// </summary>
    public void ShowCurrentScore(int gameScore, LevelId levelId, int targetScore1, int targetScore2, int targetScore3)
    {
        PanelManager.ShowPanel(IngamePanel.Score);
        var offset = 0;

        var highscores = Profile.Highscores[levelId];
        // Sorts the stored list itself in descending order, so later readers of Profile.Highscores
        // also see it sorted.
        highscores.Sort((x, y) => y.CompareTo(x));
        // offset becomes the first rank whose stored score is not above the new one. E.g. stored
        // scores 500, 300, 100 and a score of 300 give offset 1, so row #2 is replaced by the new
        // score.
        for (var i = 0; i < highscores.Count; ++i)
        {
            if (gameScore >= highscores[i])
            {
                offset = i;
                break;
            }
        }

        var indexes = new string[Mathf.Min(highscores.Count, 10)];
        var scores = new string[Mathf.Min(highscores.Count, 10)];
        for (var i = 0; i < Mathf.Min(highscores.Count, 10); ++i)
        {
            indexes[i] = string.Format("#{0}", i + 1);
            scores[i] = string.Format("{0}", highscores[i]);
        }

        // The highlighted row is capped at the tenth, so a score ranked below the top ten
        // overwrites row 10 but still shows its true rank, e.g. #13.
        var posUs = Mathf.Min(offset, 9);
        indexes[posUs] = string.Format("[{0}]#{1}[-]", "00ff00", offset + 1);
        scores[posUs] = string.Format("[{0}]{1}[-]", "00ff00", gameScore);

        HighscoreIndex.SetLocalizedText(string.Join(Environment.NewLine, indexes));
        HighscoreScore.SetLocalizedText(string.Join(Environment.NewLine, scores));

        // A round passes when it reaches the first target score.
        var levelPassed = gameScore >= targetScore1;
        Retries = levelPassed ? 0 : Retries + 1;

        foreach (var i in ScoreBackgrounds)
        {
            i.color = (levelPassed ? GameColor.Green : GameColor.Red) - ColorHelper.GetColor(0, 0, 0, 120);
        }

        // The best star animates only on a pass that also ties or beats the top stored score.
        UpdateStars(levelId, PanelManager.ScorePanel.gameObject, targetScore1, targetScore2, targetScore3, 32, levelPassed && gameScore >= highscores[0]);
        
        if (levelPassed)
        {
            MonstersManager.ShowHappyMonstersVertical();
        }
        else
        {
            MonstersManager.ShowSadMonstersVertical();
        }

        UpdateScorePanel(true, levelPassed);
    }

    private void ShowHighscores()
    {
        // Entry point from the pause panel; it requires a paused game and reads the thresholds
        // from the active level.
        Contract.Assert(Game.State == GameState.Paused, string.Empty);
        ShowHighscores(Game.ActiveLevel.Id, Game.ActiveLevel.TargetScore1, Game.ActiveLevel.TargetScore2, Game.ActiveLevel.TargetScore3);
    }

    /// <summary>
    /// Read-only form of the score panel. It shows the exit button instead of Menu, Replay and
    /// Rate, uses a blue background, inserts no current score and animates no star. A level without
    /// stored scores shows a dash in both columns.
    /// </summary>
    private void ShowHighscores(LevelId levelId, int targetScore1, int targetScore2, int targetScore3)
    {
        PanelManager.ShowPanel(IngamePanel.Score);

        UpdateScorePanel(false, false);
        UpdateStars(levelId, PanelManager.ScorePanel.gameObject, targetScore1, targetScore2, targetScore3, 32, false);

        foreach (var i in ScoreBackgrounds)
        {
            i.color = GameColor.Blue - ColorHelper.GetColor(0, 0, 0, 120);
        }

        if (!Profile.Highscores.ContainsKey(levelId))
        {
            HighscoreIndex.SetLocalizedText("-");
            HighscoreScore.SetLocalizedText("-");
            return;
        }
        
        var highscores = Profile.Highscores[levelId];
        highscores.Sort((x, y) => y.CompareTo(x));
        var indexes = new string[Mathf.Min(highscores.Count, 10)];
        var scores = new string[Mathf.Min(highscores.Count, 10)];
        for (var i = 0; i < Mathf.Min(highscores.Count, 10); ++i)
        {
            indexes[i] = string.Format("#{0}", i + 1);
            scores[i] = string.Format("{0}", highscores[i]);
        }

        HighscoreIndex.SetLocalizedText(string.Join(Environment.NewLine, indexes));
        HighscoreScore.SetLocalizedText(string.Join(Environment.NewLine, scores));
    }

    /// <summary>
    /// showButtons switches between the end-of-round buttons and the exit button, which are never
    /// visible together. The Menu background takes the pass or fail color only when the
    /// end-of-round buttons are shown.
    /// </summary>
    private void UpdateScorePanel(bool showButtons, bool levelPassed)
    {
        MenuButton.gameObject.SetActive(showButtons);
        ReplayButton.gameObject.SetActive(showButtons);
        ExitScoresButton.gameObject.SetActive(!showButtons);
        RateButton.gameObject.SetActive(showButtons);
        
        if (!showButtons)
        {
            return;
        }

        MenuButton.Background.color = levelPassed ? GameColor.Green : GameColor.Red;
    }

    /// <summary>
    /// Spawns a floating score label over a bubble. The bubble's world position becomes a
    /// main-camera viewport point, clamped to 0.1..0.9 on both axes to keep the label inside the
    /// screen margins, then becomes UI world space through the UI camera. E.g. a viewport point of
    /// (0.95, 0.5) is drawn at (0.9, 0.5).
    /// </summary>
    public void CreateActionScore(string text, Vector3 bubblePosition, float delay)
    {
        var mainCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "MainCamera");
        var uiCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "Camera");
        var viewportPosition = mainCamera.WorldToViewportPoint(bubblePosition);
        viewportPosition.x = Mathf.Max(viewportPosition.x, 0.1f);
        viewportPosition.x = Mathf.Min(viewportPosition.x, 0.9f);
        viewportPosition.y = Mathf.Max(0.1f, viewportPosition.y);
        viewportPosition.y = Mathf.Min(0.9f, viewportPosition.y);
        var position = uiCamera.ViewportToWorldPoint(viewportPosition);
        var actionScore = PrefabsHelper.InstantiateActionScore();
        actionScore.transform.parent = ActionScoreAnchor;
        actionScore.transform.position = new Vector3(position.x, position.y, 0);
        actionScore.transform.localScale = Vector3.one;
        actionScore.GetComponentInChildren<UILabel>().SetLocalizedText(text);

        // Over delay the label rises 100 local units, fades out during the second half and is
        // destroyed when the move ends.
        TweenPosition.Begin(actionScore, delay, actionScore.transform.localPosition + new Vector3(0, 100));
        TaskScheduler.CreateTask(() => TweenAlpha.Begin(actionScore, delay / 2, 0), delay / 2);
        Destroy(actionScore, delay);
    }

    /// <summary>
    /// Uses the same camera mapping as CreateActionScore without clamping, so a wave can sit at the
    /// screen edge. Over delay it grows from scale 20 to 400, turns 90 degrees and fades out, then
    /// is destroyed.
    /// </summary>
    public void CreateWave(Vector3 bubblePosition, float delay)
    {
        var mainCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "MainCamera");
        var uiCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "Camera");
        var viewportPosition = mainCamera.WorldToViewportPoint(bubblePosition);
        var position = uiCamera.ViewportToWorldPoint(viewportPosition);
        var wave = PrefabsHelper.InstantiateWave();
        wave.transform.parent = ActionScoreAnchor;
        wave.transform.position = new Vector3(position.x, position.y, 0);
        wave.transform.localScale = 20 * Vector3.one;

        TweenScale.Begin(wave.gameObject, delay, 400 * Vector2.one);
        TweenRotation.Begin(wave.gameObject, delay, Quaternion.Euler(0, 0, 90));
        TweenAlpha.Begin(wave.gameObject, delay, 0);

        Destroy(wave, delay);
    }

    public void ShowError(Exception exception)
    {
        // An exception that was never thrown has no stack trace, so the current call stack is
        // appended instead. Device details from SystemInfo follow.
        var message = exception.StackTrace == null ? string.Format("{0}{1}{2}", exception, Environment.NewLine, new System.Diagnostics.StackTrace()) : string.Format("{0}", exception);
        message += string.Format("{0}{0}SystemInfo: operatingSystem={1}, processorType={2}, processorCount={3}, systemMemorySize={4}, graphicsDeviceName={5}, graphicsMemorySize={6}, systemLanguage={7}",
            Environment.NewLine,
            SystemInfo.operatingSystem,
            SystemInfo.processorType,
            SystemInfo.processorCount,
            SystemInfo.systemMemorySize,
            SystemInfo.graphicsDeviceName,
            SystemInfo.graphicsMemorySize,
            Application.systemLanguage);

        PanelManager.ShowPanel(IngamePanel.Confirm);
        ConfirmMessage.SetLocalizedText("%error%");

        // The shared confirm panel is cleared of its usual handlers first; here both answers end
        // in quitting.
        UnsubscribeConfirmPanel();
        NoButton.MouseDown += Application.Quit;
        YesButton.MouseDown += () =>
            {
                // The finally block quits even if sending the mail throws.
                try
                {
                    EmailSender.Send("Exception", message);
                }
                finally
                {
                    Application.Quit();
                }
            };
    }

    public void PauseGame()
    {
        // Shows the pause panel and calls Pause before marking the state Paused.
        PanelManager.ShowPanel(IngamePanel.Pause);
        Pause();
        Game.State = GameState.Paused;
    }

    public void ResumeGame()
    {
        PanelManager.ShowPanel(IngamePanel.Game);
        Resume();
        // Delays the Running state by 0.2 s so the press that resumed is not taken as game input. A
        // round paused again and then aborted or restarted meanwhile is left as it is.
        TaskScheduler.CreateTask(() => { if (Game.State == GameState.Paused) Game.State = GameState.Running; }, 0.2f);
    }

    public void ShowSettings()
    {
        PanelManager.ShowPanel(IngamePanel.Settings);
    }

    /// <summary>
    /// Rebuilds the level grid. The panel is active only during the rebuild because
    /// GetComponentsInChildren skips inactive objects; it is deactivated again at the end.
    /// </summary>
    public void RefreshLevelPanel()
    {
        PanelManager.LevelPanel.gameObject.SetActive(true);
        var firstPosition = new Vector2(-140, 350);
        var delta = new Vector2(140, -140);

        // Every level button except the exit button is removed before new ones are created.
        foreach (var i in PanelManager.LevelPanel.GetComponentsInChildren<UIButton>().Where(i => i.GetComponent<GameButton>() != ExitLevelsButton))
        {
            Destroy(i.gameObject);
        }

        // Levels is sorted by Progress, so the grid order follows the unlock order.
        Levels.Sort((x, y) => x.Progress.CompareTo(y.Progress));
        for (var i = 0; i < Levels.Count(); ++i)
        {
            var progress = Levels[i].Progress;
            var levelId = Levels[i].Id;
            var buttonName = levelId.ToString();

            var uiButton = PrefabsHelper.InstantiateLevelButton();
            uiButton.name = buttonName + "LevelButton";
            uiButton.transform.parent = PanelManager.LevelPanel.transform;
            uiButton.transform.localScale = Vector3.one;
            // The grid has three columns 140 units apart, starting from (-140, 350), and each row
            // is 140 units lower. E.g. i = 4 is column 1, row 1, at (0, 210).
            uiButton.transform.localPosition = new Vector3(firstPosition.x + delta.x * (i % 3), firstPosition.y + Mathf.Floor(i / 3f) * delta.y);
            // progress and levelId are locals of each iteration, so each button's handler keeps
            // its own level.
            uiButton.GetComponent<GameButton>().MouseUp += () => StartGame(progress, levelId);
            uiButton.GetComponent<GameButton>().Icon.spriteName = buttonName;
            if (!Settings.DebugMode)
            {
                // Outside debug mode a level can be pressed only once the profile's progress
                // reaches it. The level matching that progress exactly is marked green.
                uiButton.GetComponent<UIButton>().isEnabled = Profile.Progress >= Levels[i].Progress;
            }

            if (Levels[i].Progress == Profile.Progress)
            {
                uiButton.GetComponent<GameButton>().Background.color = GameColor.Green;
            }

            UpdateStars(levelId, uiButton, Levels[i].TargetScore1, Levels[i].TargetScore2, Levels[i].TargetScore3, 32);
        }

        PanelManager.LevelPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the splash delay ends: applies the stored volumes before starting the music, then
    /// shows the start panel.
    /// </summary>
    private static void GameReady()
    {
        AudioPlayer.VolumeEffects = Profile.VolumeEffects;
        AudioPlayer.VolumeMusic = Profile.VolumeMusic;
        AudioPlayer.PlayMusic();

        PanelManager.ShowPanel(IngamePanel.Start);
    }

    /// <summary>
    /// Star N under parent is the child sprite named Star1, Star2 or Star3; Single requires exactly
    /// one of each. It turns gold when any stored score for the level reaches the Nth target,
    /// otherwise faint silver. gold ends as the last gold star in order, and with animate set it
    /// grows to 1.4 times size one unit later.
    /// </summary>
    private static void UpdateStars(LevelId levelId, GameObject parent, int targetScore1, int targetScore2, int targetScore3, float size, bool animate = false)
    {
        var scores = new int[] { targetScore1, targetScore2, targetScore3 };

        UISprite gold = null;
        for (var i = 0; i < scores.Length; ++i)
        {
            var star = parent.GetComponentsInChildren<UISprite>().Single(j => j.name == "Star" + (i + 1));

            if (Profile.Highscores.ContainsKey(levelId) && Profile.Highscores[levelId].Any(j => j >= scores[i]))
            {
                star.spriteName = "StarGold";
                star.color = Color.white;
                gold = star;
            }
            else
            {
                star.spriteName = "StarSilver";
                star.color = ColorHelper.GetColor(255, 255, 255, 40);
            }

            star.transform.localScale = size * Vector3.one;
        }

        if (gold != null && animate)
        {
            TaskScheduler.CreateTask(
                                 () => { TweenScale.Begin(gold.gameObject, 0.4f, 1.4f * size * Vector3.one); },
                                 1);
        }
    }

    /// <summary>
    /// Retries is reset first; outside debug mode a locked level is then ignored, even if its
    /// handler fires.
    /// </summary>
    private void StartGame(int progress, LevelId id)
    {
        Retries = 0;

        if (!Settings.DebugMode && Profile.Progress < progress)
        {
            return;
        }

        PanelManager.ShowPanel(IngamePanel.Game);
        Game.StartGame(id);
    }
    
    private void TryRestartGame()
    {
        // Restart and abort both reuse the confirm panel, and No returns to the pause panel.
        PanelManager.ShowPanel(IngamePanel.Confirm);
        UnsubscribeConfirmPanel();
        NoButton.MouseDown += PauseGame;
        YesButton.MouseDown += RestartGameConfirm;
        ConfirmMessage.SetLocalizedText("%restart%");
    }

    private void TryStopGame()
    {
        PanelManager.ShowPanel(IngamePanel.Confirm);
        UnsubscribeConfirmPanel();
        NoButton.MouseDown += PauseGame;
        YesButton.MouseDown += StopGameConfirm;
        ConfirmMessage.SetLocalizedText("%playanother%");
    }

    /// <summary>
    /// Removes each handler the confirm buttons can carry from these named methods, so a new flow
    /// does not stack on an earlier one. Removing a handler that is not attached does nothing.
    /// </summary>
    public void UnsubscribeConfirmPanel()
    {
        NoButton.MouseDown -= PauseGame;
        NoButton.MouseDown -= ShowSettings;
        YesButton.MouseDown -= SettingsManager.ResetScoresConfirm;
        YesButton.MouseDown -= RestartGameConfirm;
        YesButton.MouseDown -= StopGameConfirm;
    }

    /// <summary>
    /// Clears the round and hides the panels. After 2 it starts the same level again and resumes
    /// through ResumeGame.
    /// </summary>
    private void RestartGameConfirm()
    {
        Game.CleanupGame();
        PanelManager.HidePanels();
        TaskScheduler.CreateTask(() =>
            {
                Game.StartGame(Game.ActiveLevel.Id);
                ResumeGame();
            }, 2);
    }

    /// <summary>
    /// Like RestartGameConfirm, but after 2 it returns to the level list and marks the level
    /// inactive.
    /// </summary>
    private static void StopGameConfirm()
    {
        Game.CleanupGame();
        PanelManager.HidePanels();
        TaskScheduler.CreateTask(() =>
            {
                PanelManager.ShowPanel(IngamePanel.Levels);
                Game.ActiveLevel.Active = false;
            }, 2);
    }
    
    /// <summary>
    /// Replay from the score panel restarts at once, without the delay of RestartGameConfirm.
    /// </summary>
    private void ReplayGame()
    {
        Game.CleanupGame();
        PanelManager.HidePanels();
        Game.StartGame(Game.ActiveLevel.Id);
        ResumeGame();
    }

    private static void CompleteGame()
    {
        Game.CleanupGame();
        Game.ActiveLevel.Active = false;
        PanelManager.ShowPanel(IngamePanel.Levels);
    }

    /// <summary>
    /// Collapses the bar's width to 0 and tweens it back to its own scale over delay.
    /// </summary>
    private void ShowSplash(float delay)
    {
        var scale = ProgressBar.transform.localScale;
        ProgressBar.transform.localScale = new Vector3(0, scale.y, scale.z);
        TweenScale.Begin(ProgressBar, delay, scale);
    }
}
