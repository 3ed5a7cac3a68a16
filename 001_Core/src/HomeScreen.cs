/*
 * Runs the home view. Initialize_Internal starts the music, spawns the animated backdrop, applies
 * the kill switch and schedules a one-second fallback for the welcome popup. The intro animation
 * event (OnAnimIntroEnded) and that fallback share welcomePopupCoroutine, so the welcome screen
 * appears once on first launch. The start and teacher buttons stay locked until the intro ends.
 * The teacher button hides this canvas behind a parental gate and either opens TeacherScreen or
 * restores the home screen.
 */
using System.Collections;
using System.Collections.Generic;
using Core.DataTypes;
using Core.Interface;
using FTRuntime;
using LEGO.Core.UI.ParentalGate;
using LegoDpfServices.Services;
using Modules.Sound;
using Modules.UI;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreen : View
{
    private const string idleSequenceName = "Idle";

    [SerializeField] private GameObject backgroundPrefab;
    [SerializeField] private Vector3 backgroundPosition;
    [SerializeField] private Vector3 backgroundOrientation;
    [SerializeField] private Vector3 backgroundScale;

    /// <summary>
    /// Objects hidden while the configured kill switch is on and shown otherwise.
    /// </summary>
    [SerializeField] private GameObject[] killswitchGO;
    /// <summary>
    /// Images forced to full alpha when the intro ends or when the welcome delay expires, whichever
    /// comes first.
    /// </summary>
    [SerializeField] private Image[] images;

    private GameObject mainMenu;
    private IUIModule uiModule;
    /// <summary>
    /// Gates the start and teacher buttons; Back also checks it while a transition runs.
    /// </summary>
    private bool animIntroEnded;
    /// <summary>
    /// Non-null only while the delayed welcome is pending, and each path that shows the welcome
    /// clears it first, so only one path shows it.
    /// </summary>
    private Coroutine welcomePopupCoroutine;
    private ParentalGate _parentalGate;
    /// <summary>
    /// Set while the parental gate is up, so both buttons ignore clicks until the gate result
    /// arrives.
    /// </summary>
    private bool parentalGateOpen;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        uiModule = GameEngine.Module<IUIModule>();
        GameEngine.Module<ISoundModule>().PlaySound(new SoundId("Music"),
        new SoundArguments { delayBeforeActivation = 0, fadeDuration = 1, fadeOutDuration = 1});

        CreateBackground();

        // The kill switch is read once here from the application configuration; later changes are
        // not tracked.
        OnKillSwitchLoaded(LegoRoot.Instance.configurationManager.applicationConfiguration.KillSwitch);

        welcomePopupCoroutine = GameEngine.CoroutineRunner.Invoke(ShowWelcomeScreen());

        yield return null;
    }

    private void OnKillSwitchLoaded(bool killswitchOn)
    {
        foreach (var go in killswitchGO)
        {
            go.SetActive(!killswitchOn);
        }
    }
    
    /// <summary>
    /// The rewind handler is removed before the backdrop is destroyed, so the controller no longer
    /// holds a reference to this view.
    /// </summary>
    protected override void OnDestroy_Internal()
    {
        ISoundModule soundModule = GameEngine.Module<ISoundModule>();        
        soundModule?.StopSoundGroup(new SoundId("Music"));

        if (mainMenu != null)
        {
            SwfClipController controller = mainMenu.GetComponent<SwfClipController>();
            if (controller != null)
            {
                controller.OnRewindPlayingEvent -= OnSequenceDone;
            }
            Destroy(mainMenu);
        }
    }

    /// <summary>
    /// If the one-second fallback is still pending, it is stopped and the welcome is shown here
    /// instead. If it already ran, the handle is null and nothing more happens.
    /// </summary>
    public void OnAnimIntroEnded()
    {
        animIntroEnded = true;

        // OnStartButtonClick enables the animator again before leaving the screen.
        animator.enabled = false;

        foreach (Image image in images)
        {
            Color tmpColor = image.color;
            tmpColor.a = 1f;
            image.color = tmpColor;
        }

        if (welcomePopupCoroutine != null)
        {
            GameEngine.CoroutineStopper(welcomePopupCoroutine);
            welcomePopupCoroutine = null;
            
            if (GameEngine.Module<ISaveModule>().FirstTime)
            {
                uiModule.ShowView(typeof(WelcomeScreen), EViewLayer.Prompt);
            }
        }
    }

    /// <summary>
    /// Clears the handle right after the delay, so a later OnAnimIntroEnded skips its welcome
    /// branch and the popup is not shown twice.
    /// </summary>
    private IEnumerator ShowWelcomeScreen()
    {
        yield return new WaitForSeconds(1);
        
        welcomePopupCoroutine = null;

        foreach (Image image in images)
        {
            Color tmpColor = image.color;
            tmpColor.a = 1f;
            image.color = tmpColor;
        }

        if (GameEngine.Module<ISaveModule>().FirstTime)
        {
            uiModule.ShowView(typeof(WelcomeScreen), EViewLayer.Prompt);
        }
    }

    private void CreateBackground()
    {
        mainMenu = Instantiate(backgroundPrefab);
        mainMenu.transform.localScale = backgroundScale;
        mainMenu.transform.localEulerAngles = backgroundOrientation;
        mainMenu.transform.localPosition = backgroundPosition;

        SwfClipController controller = mainMenu.GetComponent<SwfClipController>();
        if (controller != null)
        {
            controller.OnRewindPlayingEvent += OnSequenceDone;
        }
    }

    /// <summary>
    /// When the backdrop clip finishes a rewind, it is switched to the Idle sequence, so the intro
    /// sequence does not replay.
    /// </summary>
    private void OnSequenceDone(SwfClipController controller)
    {
        SwfClip clip = controller.GetComponent<SwfClip>();
        clip.sequence = idleSequenceName;
    }

    /// <summary>
    /// During a transition, the back key is refused only after the intro has ended. Otherwise, on
    /// Android the activity is sent to the background instead of quitting, and on other platforms
    /// the app quits.
    /// </summary>
    public override bool Back()
    {
        if (uiModule.IsTransitioning() && animIntroEnded)
        {
            return false;
        }

        //Back System
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call<bool>("moveTaskToBack", true);
            }
        }
        else
        {
            Application.Quit();
        }

        return true;
    }

    public void OnStartButtonClick()
    {
        // Clicks are ignored mid-transition, before the intro ends, or while the parental gate is
        // open.
        if (uiModule.IsTransitioning() || animIntroEnded == false || parentalGateOpen) 
        {
            return;
        }

        animator.enabled = true;
        uiModule.ShowView(typeof(ActivityTypeSelectionScreen), EViewLayer.Main);
    }

    public void OnClickTeacherButton()
    {
        if (uiModule.IsTransitioning() || animIntroEnded == false || parentalGateOpen)
        {
            return;
        }
        // The canvas is made invisible and stops taking input while the gate is shown;
        // ShowHomeScreen reverses this.
        parentalGateOpen = true;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.interactable = false;
        cg.blocksRaycasts = false;
        cg.alpha = 0;

        Dictionary<string, string> showParentalGate = new Dictionary<string, string>
        {
            {"Action", "Shown"}
        };
        AnalyticsManager.Instance.TrackCustom("Parental Gate", showParentalGate);

        // TeacherScreen is preloaded so it can open at once on success, and the failure branch
        // closes the preloaded copy.
        uiModule.PreloadView(typeof(TeacherScreen), EViewLayer.Prompt);
        // The gate is instantiated once and reused on later clicks.
        if (_parentalGate == null)
        {
            _parentalGate = Instantiate(LegoRoot.Instance.resourcesManager.ParentalGate);
        }

        // Either result clears parentalGateOpen; only IsParent opens the teacher screen, and any
        // other result restores this canvas.
        _parentalGate.Guard().Then(result =>
        {
            parentalGateOpen = false;
            if (result == Result.IsParent)
            {
                uiModule.ShowView(typeof(TeacherScreen), EViewLayer.Prompt);
                Dictionary<string, string> successfulParentalGate = new Dictionary<string, string>
                {
                    {"Action", "Succeeded"}
                };
                AnalyticsManager.Instance.TrackCustom("Parental Gate", successfulParentalGate);
            }
            else
            {
                ShowHomeScreen();
                Dictionary<string, string> failedParentalGate = new Dictionary<string, string>
                {
                    {"Action", "Failed"}
                };
                AnalyticsManager.Instance.TrackCustom("Parental Gate", failedParentalGate);
                uiModule.CloseView(typeof(TeacherScreen));
            }
        });
    }

    /// <summary>
    /// Also called by TeacherScreen's back button to undo the hiding done before the gate.
    /// </summary>
    public void ShowHomeScreen()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.interactable = true;
        cg.blocksRaycasts = true;
        cg.alpha = 1;
    }
}

public class HomeScreenViewInfo : IViewInfo
{
}
