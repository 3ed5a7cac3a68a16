/*
 * Switches the game between the menu scene and a minigame scene and back, and keeps track of the
 * current minigame config, type and running game. Initialize_Internal loads the module config from
 * Resources, looks up the train, game and UI modules, subscribes to train connect and disconnect
 * events, and registers one cheat per configured minigame that calls LaunchMinigame.
 * LaunchMinigame and ExitMinigame each open a modal TransitionScreen whose callback loads the
 * target scene. When loading finishes, the next main view is shown and the launching or exiting
 * flag is cleared, and a one-shot listener on that view closes the transition. If the train
 * disconnected during play, OnTrainDisconnectedInMinigame is raised once the menu is back.
 */
using Modules.Cheat;
using Modules.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinigameModule : BaseModule, IMinigameModule
{
    /// <summary>
    /// Starts with an empty handler, so raising the event with no subscribers does nothing.
    /// </summary>
    public event Action OnMinigameLaunch = () => {};
    public event Action OnTrainDisconnectedInMinigame = () => { };

    private MinigameModuleConfig config;
    private MinigameConfig currentMinigameConfig;
    private MinigameType currentMinigameType;
    /// <summary>
    /// Assigned from outside through CurrentMinigame; InitGame is called on it once the minigame
    /// scene loads, and ExitGame when leaving, after which it is cleared.
    /// </summary>
    private BaseMinigame currentMinigame;

    private ITrainControllerModule trainModule;
    private IGameModule gameModule;
    private Core.Interface.IUIModule uiModule;
    /// <summary>
    /// Set by a train disconnect, cleared by a reconnect and at each launch, and read when the menu
    /// scene has finished loading after an exit.
    /// </summary>
    private bool toyTrainWasDisconnectedDuringMinigame;

    /// <summary>
    /// Re-entry guards: each is set at the start of a transition and cleared only in the scene
    /// loader's finish callback, so repeated calls during a transition return at once.
    /// </summary>
    private bool isExitingMinigame;
    private bool isLaunchingMinigame;

    public MinigameModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    public MinigameType CurrentMinigameType
    {
        set
        {
            currentMinigameType = value;
        }
        get
        {
            return currentMinigameType;
        }
    }

    public BaseMinigame CurrentMinigame
    {
        set
        {
            currentMinigame = value;
        }
        get
        {
            return currentMinigame;
        }
    }

    public MinigameConfig CurrentConfig
    {
        get
        {
            return currentMinigameConfig;
        }
    }

    public MinigameType[] MinigameTypes
    {
        get
        {
            return config.MinigameTypes;
        }
    }

    public bool IsExitingMinigame
    {
        get
        {
            return isExitingMinigame;
        }
    }

    protected override void Initialize_Internal()
    {
        // The as cast gives null if the asset is missing or of another type, and the loop below
        // reads config directly, so a MinigameModuleConfig must exist at moduleConfigPath.
        config = Resources.Load(moduleConfigPath) as MinigameModuleConfig;

        trainModule = GameEngine.Module<ITrainControllerModule>();
        gameModule = GameEngine.Module<IGameModule>();
        uiModule = GameEngine.Module<Core.Interface.IUIModule>();
        trainModule.OnTrainDeviceConnected += TrainModule_OnDeviceSetupComplete;
        trainModule.OnTrainDeviceDisconnected += TrainModule_OnDeviceDisconnected;

        foreach (var minigameType in config.MinigameTypes)
        {
            foreach (var minigame in minigameType.MinigameConfigs)
            {
                // One debug cheat per MinigameConfig across all types, labelled "Launch " plus its
                // MinigameId and grouped under "Minigames".
                var method = new CallMethodCheatInfo(
                    "Launch " + minigame.MinigameId,
                    "Minigames",
                    delegate
                    {
                        LaunchMinigame(minigame);
                    }
                );

                GameEngine.Module<ICheatModule>().AddCheat(method);
            }
        }
    }

    public void LaunchMinigame(MinigameConfig minigameConfig)
    {
        // A second launch while one is loading is ignored until loadingFinish clears the flag.
        if (isLaunchingMinigame)
        {
            return;
        }
        isLaunchingMinigame = true;

        currentMinigameConfig = minigameConfig;
        // Cleared so a disconnect from before this launch is not reported when the minigame exits.
        toyTrainWasDisconnectedDuringMinigame = false;

        // Releases the guard before returning, so a later call can still launch; the current
        // config is left null here.
        if (currentMinigameConfig == null)
        {
            UnityEngine.Debug.LogWarning("MinigameModule.LaunchMinigame: Could not find minigame");
            isLaunchingMinigame = false;
            return;
        }

        // Finds the first type whose config list contains this config; if none matches, the type
        // from the previous launch is kept.
        var type = config.MinigameTypes.FirstOrDefault(x => x.MinigameConfigs.Contains(currentMinigameConfig));
        if (type != null)
        {
            currentMinigameType = type;
        }

        // Without a real device a fake train is set up so the minigame can still run; ExitMinigame
        // removes it again.
        if (!trainModule.HasDeviceConnected)
        {
            trainModule.SetupFakeTrain();
        }

        trainModule.SetTrainUseTachoSensor(minigameConfig.UseTachoSensor);

        var eventCustomData = new Dictionary<string, string>() {
            { "Type", currentMinigameType.ToString()},
            { "Name", currentMinigameConfig.ToString()}
        };

        AnalyticsManager.Instance.TrackCustom("Minigame Start", eventCustomData);

        // Passed to the transition screen and run from there, so the launch event, stopping the
        // train and the scene load happen behind the transition.
        var onTransitionScreenTrapeze = new Action(() =>
        {
            if (OnMinigameLaunch != null)
            {
                OnMinigameLaunch();
            }

            trainModule.SetSpeed(0, false, true);

            SceneLoader.LoadScene(new SceneLoader.SceneLoaderSettings
            {
                singleScene = currentMinigameConfig.SceneName,
                loadingFinish = delegate()
                {
                    // The HUD listener closes the transition, so the transition stays on screen
                    // until the HUD view reports it has loaded.
                    uiModule.ShowView(typeof(ActivityHudScreen), EViewLayer.Main);

                    uiModule.OnViewLoaded(typeof(ActivityHudScreen)).AddListener(OnActivityHudLoaded);

                    trainModule.ResetTrainValues();
                    GameEngine.Module<ICameraModule>().CamerasPositionZ = 0;

                    // InitGame only runs if CurrentMinigame has been assigned by the time loading
                    // finishes; otherwise no game is initialized.
                    if (currentMinigame != null)
                    {
                        currentMinigame.InitGame();
                    }

                    // The launch guard is released only here, after the scene has loaded.
                    isLaunchingMinigame = false;
                }
            });
        });

        uiModule.ShowView(typeof(TransitionScreen), EViewLayer.Modal, new TransitionScreenViewInfo(onTransitionScreenTrapeze, true));
    }

    private void OnActivityHudLoaded()
    {
        // Removes itself so the transition is closed once per launch, not again on later HUD
        // loads.
        uiModule.OnViewLoaded(typeof(ActivityHudScreen)).RemoveListener(OnActivityHudLoaded);

        uiModule.CloseView(typeof(TransitionScreen));
    }

    public void ExitMinigame()
    {
        if (IsExitingMinigame)
        {
            return;
        }
        isExitingMinigame = true;

        // Undoes the fake train from LaunchMinigame by setting up no device.
        if (trainModule.IsFakeTrain)
        {
            trainModule.SetUpTrainDevice(null);
        }

        var eventCustomData = new Dictionary<string, string>() {
            { "Type", currentMinigameType.ToString()},
            { "Name", currentMinigameConfig.ToString()}
        };

        AnalyticsManager.Instance.TrackCustom("Minigame End", eventCustomData);

        var onTransitionScreenTrapeze = new Action(() =>
        {
            // The selection background goes up on the back layer before the minigame is torn down
            // and the menu scene loads.
            uiModule.ShowView(typeof(ActivitySelectionBackgroundScreen), EViewLayer.Back);
            if (currentMinigame != null)
            {
                // The minigame cleans up before its scene is replaced.
                currentMinigame.ExitGame();
            }

            trainModule.SetSpeed(0, false, true);

            SceneLoader.LoadScene(new SceneLoader.SceneLoaderSettings
            {
                singleScene = gameModule.Config.MenuSceneName,
                loadingFinish = delegate()
                {
                    trainModule.ResetTrainValues();
                    GameEngine.Module<ICameraModule>().CamerasPositionZ = 0;
                    GameEngine.Module<IGameModule>().PlayMusic(EMusic.GameMusic);

                    uiModule.ShowView(typeof(ActivitySelectionScreen), EViewLayer.Main);
                    uiModule.OnViewLoaded(typeof(ActivitySelectionScreen)).AddListener(OnActivitySelectionLoaded);

                    // Reported only after the menu scene and selection view are in place, so
                    // listeners act on the menu.
                    if (toyTrainWasDisconnectedDuringMinigame == true && OnTrainDisconnectedInMinigame != null)
                    {
                        OnTrainDisconnectedInMinigame();
                    }

                    // Cleared so CurrentConfig and CurrentMinigame read null until the next
                    // launch.
                    currentMinigameConfig = null;
                    currentMinigame = null;

                    isExitingMinigame = false;
                }
            });
        });

        uiModule.ShowView(typeof(TransitionScreen), EViewLayer.Modal, new TransitionScreenViewInfo(onTransitionScreenTrapeze, true));
    }

    private void OnActivitySelectionLoaded()
    {
        uiModule.OnViewLoaded(typeof(ActivitySelectionScreen)).RemoveListener(OnActivitySelectionLoaded);

        uiModule.CloseView(typeof(TransitionScreen));
    }

    private void TrainModule_OnDeviceDisconnected()
    {
        toyTrainWasDisconnectedDuringMinigame = true;
    }

    private void TrainModule_OnDeviceSetupComplete()
    {
        toyTrainWasDisconnectedDuringMinigame = false;
    }
}
