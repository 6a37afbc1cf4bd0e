/*
 * Abstract base for game components. It resolves shared scene objects once into static fields and
 * offers static helpers for pausing, physics step length and brightness. The first Awake of any
 * subclass sets the language, finds the managers and levels, asserts them, initializes Profile and
 * applies its physics quality and brightness. A static flag makes later Awake calls return at
 * once. WaterSimulator, Timer and LightSwitch are not cached and search the scene on every access.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

public abstract class Engine : UnityEngine.MonoBehaviour {
    protected static InterfaceManager InterfaceManager;
    protected static PanelManager PanelManager;
    protected static SettingsManager SettingsManager;
    protected static AudioPlayer AudioPlayer;
    protected static Game Game;
    protected static FpsMonitor FpsMonitor;
    protected static TaskScheduler TaskScheduler;
    protected static MonstersManager MonstersManager;
    protected static List<LevelBase> Levels;

    protected static WaterSimulator WaterSimulator { get { return Finder.FindObjectOfType<WaterSimulator>(); } }
    protected static Timer Timer { get { return Finder.FindObjectOfType<Timer>(); } }
    protected static LightSwitch LightSwitch { get { return Finder.FindObjectOfType<LightSwitch>(); } }

    private static bool _initialized;

    public void Awake()
    {
        // The flag is static, so it covers every subclass instance. It is set last, so Awake runs
        // again if an earlier step throws.
        if (_initialized) return;

        SetLanguage();
        
        InterfaceManager = Finder.FindObjectOfType<InterfaceManager>();
        PanelManager = Finder.FindObjectOfType<PanelManager>();
        SettingsManager = Finder.FindObjectOfType<SettingsManager>();
        AudioPlayer = Finder.FindObjectOfType<AudioPlayer>();
        Game = Finder.FindObjectOfType<Game>();
        FpsMonitor = Finder.FindObjectOfType<FpsMonitor>();
        TaskScheduler = Finder.FindObjectOfType<TaskScheduler>();
        MonstersManager = Finder.FindObjectOfType<MonstersManager>();
        Levels = Finder.FindObjectsOfType<LevelBase>().ToList();

        Contract.Assert(InterfaceManager != null);
        Contract.Assert(PanelManager != null);
        Contract.Assert(SettingsManager != null);
        Contract.Assert(AudioPlayer != null);
        Contract.Assert(Game != null);
        Contract.Assert(FpsMonitor != null);
        Contract.Assert(TaskScheduler != null);
        Contract.Assert(Levels.Any());

        Profile.Initialize();

        SetPerformance(Profile.PhysXQuality);
        SetBrightness(Profile.Brightness);

        _initialized = true;
    }

    private static void SetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                Localization.instance.currentLanguage = "Russian";
                break;
            // For Belarusian, the Java default Locale is queried through AndroidJavaClass, and
            // only a language code of ru selects Russian.
            case SystemLanguage.Belarusian:
                var unityPlayerClass = new AndroidJavaClass("java/util/Locale");
                var locale = unityPlayerClass.CallStatic<AndroidJavaObject>("getDefault");
                var currentLanguage = locale.Call<string>("getLanguage");

                switch (currentLanguage.ToLowerInvariant())
                {
                    case "ru":
                        Localization.instance.currentLanguage = "Russian";
                        break;
                    default:
                        Localization.instance.currentLanguage = "English";
                        break;
                }
                break;
            default:
                Localization.instance.currentLanguage = "English";
                break;
        }
    }

    protected static void Pause()
    {
        // A time scale of 0 halts scaled time and FixedUpdate; Resume restores normal speed by
        // setting it back to 1.
        Time.timeScale = 0;
    }

    protected static void Resume()
    {
        Time.timeScale = 1;
    }

    protected static void SetPerformance(PhysXQuality physXQuality)
    {
        // The enum value becomes the physics step in seconds, e.g. Medium gives 0.03, about 33
        // steps a second.
        Time.fixedDeltaTime = EnumHelper.GetEnumDescription(physXQuality);
    }

    protected static void SetBrightness(Brightness brightness)
    {
        // Single throws unless the scene has exactly one directional light.
        var directional = Finder.FindObjectsOfType<Light>()
                                .Single(i => i.type == LightType.Directional);

        directional.intensity = EnumHelper.GetEnumDescription(brightness);
    }
}
