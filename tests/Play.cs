using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// One scene for the whole run, as the game fills its statics once per process; the profile lives
/// in a temporary folder. The start-up's console output is kept for the start-up test.
/// </summary>
public class GameFixture
{
    public static string StartUp;
    public static string Splash;

    public GameFixture()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        StartUp = Play.Output(() =>
        {
            Player.Scene.Build();
            Host.Run(1);
            Splash = Player.Screen.Describe();
            Host.Run(4);
        });
    }
}

/// <summary>
/// Drives the game as a user does, and reads what the screen and the console show.
/// </summary>
public static class Play
{
    private static readonly StringWriter Console = new StringWriter();

    static Play()
    {
        System.Console.SetOut(Console);
    }

    public static Game Game { get { return Find<Game>(); } }

    public static T Find<T>()
    {
        return Finder.FindObjectOfType<T>();
    }

    public static string Output(Action action)
    {
        Console.GetStringBuilder().Clear();
        action();
        return Console.ToString();
    }

    public static string Screen { get { return Player.Screen.Describe(); } }

    public static string Wait(float seconds)
    {
        return Output(() => Host.Run(seconds));
    }

    public static string Press(string name)
    {
        return Output(() =>
        {
            System.Console.Write(Player.Screen.Press(name));
            Host.Frame();
        });
    }

    public static string Key(KeyCode key)
    {
        return Output(() =>
        {
            Host.KeyUp(key);
            Host.Frame();
        });
    }

    public static string Tap(float x, float y)
    {
        return Output(() =>
        {
            Player.Screen.Tap(new Vector2(x, y));
            Host.Frame();
        });
    }

    /// <summary>
    /// From the level list, with the level unlocked.
    /// </summary>
    public static void StartLevel(LevelId id)
    {
        Assets.Scripts.Profile.Progress = Math.Max(Assets.Scripts.Profile.Progress, (int)id);
        Find<InterfaceManager>().RefreshLevelPanel();
        Press("PlayButton");
        Wait(0.5f);
        Press(id + "LevelButton");
    }

    /// <summary>
    /// Lets the first bubbles drop, then takes them away and stops the refill, so that a test can
    /// place its own.
    /// </summary>
    public static void EmptyField()
    {
        Wait(3);
        Game.GameData.BubblesCreated = Game.ActiveLevel.BubblesInGame;
        Game.Pool.ForEach(i => UnityEngine.Object.Destroy(i.gameObject));
        Game.Pool.Clear();
        Host.Frame();
    }

    public static Bubble Place(BubbleType type, float x, float y, BubbleAbility ability = BubbleAbility.None)
    {
        var bubble = PrefabsHelper.InstantiateBubble(type, ability).GetComponent<Bubble>();
        bubble.transform.position = new Vector3(x, y);
        bubble.transform.parent = Game.BubblesTransform;
        Game.Pool.Add(bubble);
        return bubble;
    }

    public static Bubble[] Bubbles(int count, BubbleType type, BubbleAbility ability = BubbleAbility.None)
    {
        return Enumerable.Range(0, count).Select(i => Place(type, 0.5f + i % 8, 0.5f + i / 8, ability)).ToArray();
    }

    /// <summary>
    /// Back to the Start panel with no round under way, once the tasks still due have run.
    /// </summary>
    public static void Rest()
    {
        Wait(2.5f);
        Game.CleanupGame();
        if (Game.ActiveLevel != null) Game.ActiveLevel.Active = false;
        Find<PanelManager>().ShowPanel(IngamePanel.Start);
        Host.QuitRequested = false;
        Wait(1);
    }
}
