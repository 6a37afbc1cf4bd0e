/*
 * Builds by code the objects that Unity would otherwise load. Build first registers the bubble,
 * explosion, interface and sound prefabs with Host under resource paths. It then creates the
 * cameras, the light, the walled field, the interface panels with their buttons and labels wired
 * into the managers, the audio player, the timer and one object per LevelId. BuildLevel gives each
 * level its bubble mix through Mix and its obstacles through the small helpers, each of which
 * places a new object in its parent's local space and returns the component to wire.
 */
using System;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds in code what Unity would load: the scene, with every field of its scripts wired, and
    /// the prefabs and sounds under the paths that PrefabsHelper and EnumHelper build. The art is
    /// left blank.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Six fruit types. Mix takes only the first four as a level's plain bubbles, while
        /// BuildPrefabs registers a plain prefab, a magnet prefab and an explosion for all six.
        /// </summary>
        private static readonly BubbleType[] Fruits =
        {
            BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon, BubbleType.Orange, BubbleType.Grape
        };

        /// <summary>
        /// Abilities carried by BubbleType.Shit bubbles; each gets a bubble prefab and an inactive
        /// explosion prefab registered under the ability's own name.
        /// </summary>
        private static readonly BubbleAbility[] ShitAbilities =
        {
            BubbleAbility.Bomb, BubbleAbility.Skull, BubbleAbility.Stone, BubbleAbility.Time,
            BubbleAbility.Emerald, BubbleAbility.Sapphire, BubbleAbility.Ruby, BubbleAbility.Ametist
        };

        public static void Build()
        {
            BuildPrefabs();

            // CameraHelper.Current picks the camera named exactly MainCamera with Single, so it
            // must stay the only camera of that name; the interface camera is named Camera.
            var mainCamera = Node("MainCamera", null).AddComponent<Camera>();
            mainCamera.transform.localPosition = new Vector3(4, 6, -10);
            var uiCamera = Node("Camera", null).AddComponent<Camera>();
            uiCamera.transform.localPosition = new Vector3(0, 0, -10);
            // An orthographic size is half the visible height, so the interface camera shows
            // ManualNguiHeight units from bottom to top.
            uiCamera.orthographicSize = Assets.Scripts.Settings.ManualNguiHeight / 2;
            Node("DirectionalLight", null).AddComponent<Light>().type = LightType.Directional;

            var game = Node("Game", null).AddComponent<Game>();
            // The frame is 8 by 12. The floor, centred at (4, -0.5) and 10 by 1, spans x -1 to 9
            // and y -1 to 0, and the 1-wide walls span x -1 to 0 and 8 to 9, leaving a field from
            // x 0 to 8 above y 0.
            game.FrameTransform = Node("Frame", game.transform).transform;
            game.FrameTransform.localScale = new Vector3(8, 12, 1);
            game.BubblesTransform = Node("Bubbles", game.transform).transform;
            Box("Floor", game.transform, 4, -0.5f, 10, 1);
            Box("LeftWall", game.transform, -0.5f, 14, 1, 30);
            Box("RightWall", game.transform, 8.5f, 14, 1, 30);

            var ui = Node("UI", null).transform;
            var panels = Node("PanelManager", null).AddComponent<PanelManager>();
            var interfaceManager = Node("InterfaceManager", null).AddComponent<InterfaceManager>();
            var settings = Node("SettingsManager", null).AddComponent<SettingsManager>();

            panels.SplashPanel = Panel("SplashPanel", ui, PanelTweenPosition.Left);
            interfaceManager.SplashText = Label("SplashText", panels.SplashPanel.transform, "Loading");
            interfaceManager.ProgressBar = Sprite("ProgressBar", panels.SplashPanel.transform).gameObject;
            interfaceManager.ProgressBar.transform.localScale = new Vector3(400, 20, 1);

            panels.StartPanel = Panel("StartPanel", ui, PanelTweenPosition.Left);
            Navigation("PlayButton", panels.StartPanel, "Play", IngamePanel.Levels);
            Navigation("SettingsButton", panels.StartPanel, "Settings", IngamePanel.Settings);
            interfaceManager.QuitButton = Button("QuitButton", panels.StartPanel, "Quit");

            panels.SettingsPanel = Panel("SettingsPanel", ui, PanelTweenPosition.Right);
            settings.PerformanceButton = SettingsButton("PerformanceButton", panels.SettingsPanel);
            settings.BrightnessButton = SettingsButton("BrightnessButton", panels.SettingsPanel);
            settings.VolumeEffectsButton = SettingsButton("VolumeEffectsButton", panels.SettingsPanel);
            settings.VolumeMusicButton = SettingsButton("VolumeMusicButton", panels.SettingsPanel);
            settings.ResetButton = Button("ResetButton", panels.SettingsPanel, "Reset");
            settings.ExitSettingsButton = Button("ExitSettingsButton", panels.SettingsPanel, "Exit");

            panels.LevelPanel = Panel("LevelPanel", ui, PanelTweenPosition.Right);
            interfaceManager.ExitLevelsButton = Button("ExitLevelsButton", panels.LevelPanel, "Exit");

            panels.GamePanel = Panel("GamePanel", ui, PanelTweenPosition.Top);
            interfaceManager.ScoreButton = Button("ScoreButton", panels.GamePanel, "0");
            // Button gives ScoreButton a child label with the text 0, and that child becomes the
            // score label, so the score shows on the button itself.
            interfaceManager.ScoreLabel = interfaceManager.ScoreButton.GetComponentInChildren<UILabel>();
            interfaceManager.TargetLabel = Label("TargetLabel", panels.GamePanel.transform, string.Empty);
            interfaceManager.RestartButton = Button("RestartButton", panels.GamePanel, "Restart");

            panels.PausePanel = Panel("PausePanel", ui, PanelTweenPosition.Left);
            interfaceManager.ContinueButton = Button("ContinueButton", panels.PausePanel, "Continue");
            interfaceManager.AbortButton = Button("AbortButton", panels.PausePanel, "Abort");
            interfaceManager.ShowScoresButton = Button("ShowScoresButton", panels.PausePanel, "Show scores");
            Navigation("PauseSettingsButton", panels.PausePanel, "Settings", IngamePanel.Settings);

            panels.ScorePanel = Panel("ScorePanel", ui, PanelTweenPosition.Bottom);
            var score = panels.ScorePanel.transform;
            interfaceManager.ScoreBackgrounds = new[] { Sprite("IndexBackground", score), Sprite("ScoreBackground", score) };
            // Screen.Marks counts the direct child sprites whose names start with Star, so these
            // three names set how many stars the score panel reports.
            foreach (var star in new[] { "Star1", "Star2", "Star3" }) Sprite(star, score);
            interfaceManager.HighscoreIndex = Label("HighscoreIndex", score, string.Empty);
            interfaceManager.HighscoreScore = Label("HighscoreScore", score, string.Empty);
            interfaceManager.MenuButton = Button("MenuButton", panels.ScorePanel, "Menu");
            Sprite("Background", interfaceManager.MenuButton.transform);
            interfaceManager.ReplayButton = Button("ReplayButton", panels.ScorePanel, "Replay");
            interfaceManager.RateButton = Button("RateButton", panels.ScorePanel, "Rate");
            interfaceManager.ExitScoresButton = Navigation("ExitScoresButton", panels.ScorePanel, "Exit", IngamePanel.Pause);

            panels.ConfirmPanel = Panel("ConfirmPanel", ui, PanelTweenPosition.Top);
            interfaceManager.ConfirmMessage = Label("ConfirmMessage", panels.ConfirmPanel.transform, string.Empty);
            interfaceManager.YesButton = Button("YesButton", panels.ConfirmPanel, "Yes");
            interfaceManager.NoButton = Button("NoButton", panels.ConfirmPanel, "No");

            panels.WaterflamePanel = Panel("WaterflamePanel", ui, PanelTweenPosition.Bottom);
            Label("Credits", panels.WaterflamePanel.transform, "Music: Waterflame");

            panels.Darkness = Sprite("Darkness", ui).gameObject;
            interfaceManager.ActionScoreAnchor = Node("ActionScoreAnchor", ui).transform;

            var audio = Node("AudioPlayer", null).AddComponent<AudioPlayer>();
            audio.EffectsSource = audio.gameObject.AddComponent<AudioSource>();
            audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
            Node("FpsMonitor", null).AddComponent<FpsMonitor>();
            Node("TaskScheduler", null).AddComponent<TaskScheduler>();

            // Panels 0 and 1 lie along the horizontal edges, 2 and 3 along the vertical ones.
            var monsters = Node("MonstersManager", ui).AddComponent<MonstersManager>();
            var sides = new[] { PanelTweenPosition.Top, PanelTweenPosition.Bottom, PanelTweenPosition.Left, PanelTweenPosition.Right };
            // Each panel is named from its side's enum name, for example MonstersTop, and its
            // index in Panels follows the order of sides.
            monsters.Panels = sides.Select(i => Panel("Monsters" + i, monsters.transform, i)).ToArray();
            foreach (var panel in monsters.Panels) Label("Monster", panel.transform, string.Empty);

            var timer = Node("Timer", null).AddComponent<Timer>();
            timer.TweenRepeat = timer.gameObject.AddComponent<TweenRepeat>();
            timer.TimerSprite = Sprite("TimerBar", panels.GamePanel.transform);
            timer.TimerSprite.transform.localScale = new Vector3(400, 16, 1);

            var levels = Node("Levels", null).transform;
            // One level object per LevelId value, in the enum's order, all under the Levels root.
            foreach (LevelId id in Enum.GetValues(typeof(LevelId))) BuildLevel(id, levels);
        }

        /// <summary>
        /// Picks the component type by id, sets the fields common to every level, then lets the
        /// switch add the level's bubble mix or obstacles; ids without a case keep only the common
        /// fields.
        /// </summary>
        private static void BuildLevel(LevelId id, Transform parent)
        {
            var go = Node(id + "Level", parent);
            // Narrow, Magneto, Jaws and HealthMana get their own component; every other id gets
            // Default, cast to LevelBase so the conditional has one type.
            var level = id == LevelId.Narrow ? go.AddComponent<Narrow>()
                : id == LevelId.Magneto ? go.AddComponent<Magneto>()
                : id == LevelId.Jaws ? go.AddComponent<Jaws>()
                : id == LevelId.HealthMana ? go.AddComponent<HealthMana>()
                : (LevelBase)go.AddComponent<Default>();
            level.Id = id;
            // Progress takes the id's integer value, and every level gets the same three targets:
            // 100, 200 and 300.
            level.Progress = (int)id;
            level.TargetScore1 = 100;
            level.TargetScore2 = 200;
            level.TargetScore3 = 300;
            var t = go.transform;
            const BubbleType s = BubbleType.Shit;
            switch (id)
            {
                case LevelId.Timer:
                    level.Timeout = 60;
                    break;
                case LevelId.Jaws:
                    level.Timeout = 60;
                    // One Shit bubble with Time at 12 leaves 88, so Mix gives each fruit 88 / 4 =
                    // 22, and the shares read 22, 22, 22, 22, 12.
                    Mix(level, new[] { s }, new[] { BubbleAbility.Time }, 12);
                    var jaws = (Jaws)level;
                    // The left part, 2 wide, starts over x -2 to 0 inside its wall and ends over 0
                    // to 2; the right part mirrors it from 9 to 7, so each closes 2 units into the
                    // field.
                    jaws.LeftPart = Box("LeftPart", t, -1, 6, 2, 12).gameObject;
                    jaws.RightPart = Box("RightPart", t, 9, 6, 2, 12).gameObject;
                    jaws.LeftPartStartPosition = new Vector3(-1, 6);
                    jaws.LeftPartEndPosition = new Vector3(1, 6);
                    jaws.RightPartStartPosition = new Vector3(9, 6);
                    jaws.RightPartEndPosition = new Vector3(7, 6);
                    break;
                case LevelId.Bomberman:
                    // One Shit bomb at 8 leaves 92, which gives 23 per fruit: 23, 23, 23, 23, 8.
                    Mix(level, new[] { s }, new[] { BubbleAbility.Bomb }, 8);
                    break;
                case LevelId.SkullCrusher:
                    // Two Shit kinds at 10 each leave 80, so each fruit gets 20: 20, 20, 20, 20,
                    // 10, 10.
                    Mix(level, new[] { s, s }, new[] { BubbleAbility.Skull, BubbleAbility.Bomb }, 10, 10);
                    break;
                case LevelId.Hard:
                    Mix(level, new[] { s }, new[] { BubbleAbility.Stone }, 12);
                    break;
                case LevelId.CrystalRush:
                    // Four gem kinds at 3 each take 12, which leaves 22 for each fruit.
                    Mix(level, new[] { s, s, s, s }, new[] { BubbleAbility.Emerald, BubbleAbility.Sapphire, BubbleAbility.Ruby, BubbleAbility.Ametist }, 3, 3, 3, 3);
                    break;
                case LevelId.Magnets:
                    // Here the extra kinds are fruits. Strawberry and Blueberry appear twice, once
                    // plain and once with Magneto at 6, and each plain fruit gets 22.
                    Mix(level, new[] { BubbleType.Strawberry, BubbleType.Blueberry }, new[] { BubbleAbility.Magneto, BubbleAbility.Magneto }, 6, 6);
                    break;
                case LevelId.Explosive:
                    // The arrays are set by hand: five fruit kinds at 20 each, summing to 100,
                    // each ability left at the enum's zero value, as Mix does for plain fruits.
                    level.Bubbles = new[] { BubbleType.Strawberry, BubbleType.Lemon, BubbleType.Orange, BubbleType.Grape, BubbleType.Blueberry };
                    level.Abilities = new BubbleAbility[5];
                    level.BubbleDistribution = new[] { 20, 20, 20, 20, 20 };
                    break;
                case LevelId.Narrow:
                    var narrow = (Narrow)level;
                    // Each sphere of radius 1.5 is centred on a wall's inner edge, x 0 or x 8, so
                    // half of it juts into the field, at height 5 on the left and 8 on the right.
                    narrow.LeftSphere = HardSphere("LeftSphere", t, 0, 5);
                    narrow.RightSphere = HardSphere("RightSphere", t, 8, 8);
                    break;
                case LevelId.Water:
                    var water = Node("Water", t).AddComponent<WaterSimulator>();
                    water.WaterDepth = 3;
                    water.WaterDensity = 4;
                    // The cube is centred at (4, 0) and scaled 8 by 6, so it spans the field's
                    // full width and y from -3 to 3 in the water object's space.
                    water.WaterCube = Node("WaterCube", water.transform, 4, 0).transform;
                    water.WaterCube.localScale = new Vector3(8, 6, 1);
                    break;
                case LevelId.Decay:
                    level.BubblesPerformanceLimit = 64;
                    break;
                case LevelId.Mixer:
                    Paddle("Paddle", t);
                    break;
                case LevelId.Saw:
                    Razor(Node("Razor1", t, 0, 3).AddComponent<SphereCollider>());
                    Razor(Node("Razor2", t, 8, 7).AddComponent<SphereCollider>());
                    break;
                case LevelId.Blender:
                    // The blades are children of the paddle at x -3 and 3, just past its half
                    // width of 2.5, so they follow every move of the paddle's transform.
                    var paddle = Paddle("Blender", t);
                    Razor(Box("Blade1", paddle, -3, 0, 0.6f, 0.6f));
                    Razor(Box("Blade2", paddle, 3, 0, 0.6f, 0.6f));
                    break;
                case LevelId.Monkey:
                    var lights = Node("LightSwitch", t).AddComponent<LightSwitch>();
                    lights.Shell = Node("Shell", lights.transform).AddComponent<Light>().gameObject;
                    lights.Halo = Node("Halo", lights.transform).AddComponent<Light>().gameObject;
                    break;
                case LevelId.HealthMana:
                    var healthMana = (HealthMana)level;
                    healthMana.HealthPanel = Panel("HealthPanel", t, PanelTweenPosition.Left);
                    healthMana.HealthSprite = Sprite("HealthBar", healthMana.HealthPanel.transform);
                    healthMana.ManaPanel = Panel("ManaPanel", t, PanelTweenPosition.Right);
                    healthMana.ManaSprite = Sprite("ManaBar", healthMana.ManaPanel.transform);
                    break;
            }
        }

        /// <summary>
        /// The four plain fruits share what the extra bubbles leave of the hundred.
        /// </summary>
        private static void Mix(LevelBase level, BubbleType[] types, BubbleAbility[] abilities, params int[] shares)
        {
            // plain is rounded down, and the first fruit takes what is left, so the distribution
            // always sums to 100. With shares of 10 in all, plain is 90 / 4 = 22, and the first
            // fruit gets 100 - 10 - 66 = 24: 24, 22, 22, 22, 10.
            var plain = (100 - shares.Sum()) / 4;
            // Bubbles, Abilities and BubbleDistribution are parallel arrays: index i of each
            // describes one kind, and the first four are plain fruits whose ability is the enum's
            // zero value.
            level.Bubbles = Fruits.Take(4).Concat(types).ToArray();
            level.Abilities = new BubbleAbility[4].Concat(abilities).ToArray();
            level.BubbleDistribution = new[] { 100 - shares.Sum() - 3 * plain, plain, plain, plain }.Concat(shares).ToArray();
        }

        /// <summary>
        /// Registers with Host, under the paths the game loads, every bubble and explosion prefab,
        /// the action score, wave and level button prefabs, and one empty clip per audio effect and
        /// track.
        /// </summary>
        private static void BuildPrefabs()
        {
            foreach (var fruit in Fruits)
            {
                // Each fruit has a plain prefab at Prefabs/Bubbles/ plus its name, and a magnet
                // variant at Prefabs/Bubbles/Magneto plus its name, for example
                // Prefabs/Bubbles/MagnetoApple.
                Host.Register("Prefabs/Bubbles/" + fruit, BubblePrefab(fruit, BubbleAbility.None));
                var magnet = BubblePrefab(fruit, BubbleAbility.Magneto);
                var magneto = magnet.AddComponent<BubbleMagneto>();
                magneto.BubbleType = fruit;
                magneto.Power = 50;
                Node("Light", magnet.transform).AddComponent<Light>();
                Node("Halo", magnet.transform).AddComponent<Halo>();
                Host.Register("Prefabs/Bubbles/Magneto" + fruit, magnet);
            }
            foreach (var ability in ShitAbilities)
            {
                Host.Register("Prefabs/Bubbles/" + ability, BubblePrefab(BubbleType.Shit, ability));
                // Explosions of Shit abilities are registered inactive; those of the fruits, Gift
                // and Help below are registered active.
                Host.Register("Prefabs/Explosions/" + ability, Explosion(ability.ToString(), false));
            }
            Host.Register("Prefabs/Bubbles/Gift", BubblePrefab(BubbleType.Gift, BubbleAbility.Gift));
            Host.Register("Prefabs/Bubbles/Help", BubblePrefab(BubbleType.Help, BubbleAbility.Help));
            foreach (var type in Fruits.Concat(new[] { BubbleType.Gift, BubbleType.Help }))
                Host.Register("Prefabs/Explosions/" + type, Explosion(type.ToString(), true));

            var actionScore = new GameObject("ActionScore");
            Label("Label", actionScore.transform, string.Empty);
            Host.Register("Prefabs/ActionScore", actionScore);
            Host.Register("Prefabs/Wave", new GameObject("Wave").AddComponent<UISprite>().gameObject);
            var levelButton = new GameObject("LevelButton");
            levelButton.AddComponent<UIButton>();
            levelButton.AddComponent<GameButton>();
            foreach (var sprite in new[] { "Icon", "Background", "Star1", "Star2", "Star3" }) Sprite(sprite, levelButton.transform);
            Host.Register("Prefabs/LevelButton", levelButton);

            var sounds = Enum.GetValues(typeof(AudioEffect)).Cast<AudioEffect>().Select(i => EnumHelper.GetEnumDescription(i))
                .Concat(Enum.GetValues(typeof(AudioTrack)).Cast<AudioTrack>().Select(i => EnumHelper.GetEnumDescription(i)));
            // Each audio path is an enum description. The clip name cuts off its first six
            // characters, the length of "Audio/", so every description must be at least that long.
            foreach (var path in sounds) Host.Register(path, new AudioClip { name = path.Substring("Audio/".Length) });
        }

        private static GameObject BubblePrefab(BubbleType type, BubbleAbility ability)
        {
            // A plain bubble is named by its type and any other by ability then type, for example
            // BombShit or MagnetoApple.
            var go = new GameObject(ability == BubbleAbility.None ? type.ToString() : ability.ToString() + type);
            var bubble = go.AddComponent<Bubble>();
            bubble.Type = type;
            bubble.Ability = ability;
            go.AddComponent<Rigidbody>().drag = 1;
            go.AddComponent<SphereCollider>();
            bubble.Shell = Node("Shell", go.transform).transform;
            return go;
        }

        private static GameObject Explosion(string name, bool active)
        {
            var go = new GameObject(name + "Explosion");
            Node("Particles", go.transform).AddComponent<ParticleSystem>();
            go.SetActive(active);
            return go;
        }

        private static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // The parent is set before the position, so the x and y given are in the parent's
            // space; a null parent leaves the object at the root.
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        private static BoxCollider Box(string name, Transform parent, float x, float y, float width, float height)
        {
            var box = Node(name, parent, x, y).AddComponent<BoxCollider>();
            box.size = new Vector3(width, height, 1);
            return box;
        }

        private static Transform Paddle(string name, Transform parent)
        {
            // Every paddle is centred at (4, 3) in its level, 5 wide and 0.3 high, with a Mixer at
            // speed 90. The transform is returned so that blades can hang on it.
            var paddle = Box(name, parent, 4, 3, 5, 0.3f);
            paddle.gameObject.AddComponent<Mixer>().Speed = 90;
            return paddle.transform;
        }

        private static void Razor(Collider collider)
        {
            collider.gameObject.AddComponent<RazorObject>();
        }

        private static GameObject HardSphere(string name, Transform parent, float x, float y)
        {
            var go = Node(name, parent, x, y);
            go.AddComponent<SphereCollider>().radius = 1.5f;
            go.AddComponent<SphereHardcoreCollider>().Radius = 1.5f;
            return go;
        }

        private static TweenPanel Panel(string name, Transform parent, PanelTweenPosition side)
        {
            // TweenPanel takes the local position it has at its first Show or Hide as its shown
            // one, so every panel built here shows at its parent's origin.
            var go = Node(name, parent);
            go.AddComponent<UISprite>();
            var panel = go.AddComponent<TweenPanel>();
            panel.PanelTweenPosition = side;
            return panel;
        }

        private static UILabel Label(string name, Transform parent, string text)
        {
            var label = Node(name, parent).AddComponent<UILabel>();
            label.text = text;
            return label;
        }

        private static UISprite Sprite(string name, Transform parent)
        {
            return Node(name, parent).AddComponent<UISprite>();
        }

        private static GameButton Button(string name, TweenPanel panel, string text)
        {
            // Screen.Press looks buttons up by GameObject name, so the name given here is what the
            // press command takes.
            var go = Node(name, panel.transform);
            go.AddComponent<UIButton>();
            Label("Label", go.transform, text);
            return go.AddComponent<GameButton>();
        }

        private static GameButton SettingsButton(string name, TweenPanel panel)
        {
            var button = Button(name, panel, string.Empty);
            Sprite("Icon", button.transform);
            return button;
        }

        /// <summary>
        /// Its GameButton is added by PanelNavigationButton itself.
        /// </summary>
        private static PanelNavigationButton Navigation(string name, TweenPanel panel, string text, IngamePanel target)
        {
            var go = Node(name, panel.transform);
            go.AddComponent<UIButton>();
            Label("Label", go.transform, text);
            var navigation = go.AddComponent<PanelNavigationButton>();
            navigation.IngamePanel = target;
            return navigation;
        }
    }
}
