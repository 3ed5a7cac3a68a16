using System;
using System.Collections.Generic;
using Core.DataTypes;
using Core.Interface;
using Modules.Sound;
using UnityEngine;
using ZenvaRio;

/// <summary>
/// Base of the minigame component that a minigame scene holds. It registers itself as the current
/// minigame, tells the HUD about events, scanned tags and input locks, and keeps the rails and
/// sounds of the game.
/// </summary>
public class BaseMinigame : MonoBehaviour
{
    public event Action<int> OnEventStarted = (index) => { };
    public event Action OnEventDone = () => { };
    public event Action OnEventStopped = () => { };
    public event Action OnForceHideHighlight = () => { };
    public event Action OnInputLocked = () => { };
    public event Action OnInputUnlocked = () => { };
    public event Action<ColorTag> OnColorTagScannedCallback = (color) => { };

    protected IMinigameModule minigameModule;
    protected ITrainControllerModule trainModule;

    private bool isDoingEvent;
    private bool inputLocked;
    private readonly List<GameObject> rails = new List<GameObject>();
    private readonly List<SoundObject> sounds = new List<SoundObject>();

    /// <summary>
    /// Starting an event raises OnEventStarted with its colour index, and ending it raises
    /// OnEventDone.
    /// </summary>
    public bool IsDoingEvent
    {
        get { return isDoingEvent; }
        protected set
        {
            if (isDoingEvent == value)
            {
                return;
            }

            isDoingEvent = value;
            if (isDoingEvent)
            {
                OnEventStarted(GetCurrentEventColorIndex());
            }
            else
            {
                OnEventDone();
            }
        }
    }

    protected bool InputLocked
    {
        get { return inputLocked; }
        set
        {
            if (inputLocked == value)
            {
                return;
            }

            inputLocked = value;
            if (inputLocked)
            {
                OnInputLocked();
            }
            else
            {
                OnInputUnlocked();
            }
        }
    }

    public IEnumerable<GameObject> AllRails => rails;

    /// <summary>
    /// Runs while the scene loads, before the module calls InitGame.
    /// </summary>
    protected virtual void Awake()
    {
        minigameModule = GameEngine.Module<IMinigameModule>();
        trainModule = GameEngine.Module<ITrainControllerModule>();
        minigameModule.CurrentMinigame = this;
    }

    public virtual void InitGame()
    {
    }

    public virtual void ExitGame()
    {
        StopAllSounds();
    }

    public virtual void OnColorTagScanned(ColorTag color)
    {
        OnColorTagScannedCallback(color);
    }

    /// <summary>
    /// The train leaves, so the running event plays out.
    /// </summary>
    public virtual void OnMoveForwardClicked()
    {
        StartOutAnimation();
        trainModule.SetSpeed(1f, false);
    }

    public virtual void OnMoveBackwardClicked()
    {
        StartOutAnimation();
        trainModule.SetSpeed(-1f, false);
    }

    public virtual void OnStopClicked()
    {
        trainModule.SetSpeed(0f, false);
    }

    public void OnHornClicked()
    {
        trainModule.PlaySound(LEGOSoundPlayer.LESoundPlayerSound.Sound4);
    }

    /// <summary>
    /// -1 when no event of a colour is running.
    /// </summary>
    protected virtual int GetCurrentEventColorIndex()
    {
        return -1;
    }

    protected virtual void StartOutAnimation()
    {
    }

    /// <summary>
    /// -1 for a colour the minigames do not use.
    /// </summary>
    public int GetColorIndex(ColorTag color)
    {
        return PhysicalTrainController.GetColorTagIndex(color);
    }

    protected void OnForceHideHighlights()
    {
        OnForceHideHighlight();
    }

    protected void OnEventStoppedCallback()
    {
        OnEventStopped();
    }

    public void RegisterRail(GameObject rail)
    {
        if (!rails.Contains(rail))
        {
            rails.Add(rail);
        }
    }

    public void UnregisterRail(GameObject rail)
    {
        rails.Remove(rail);
    }

    public void PlaySound(string soundId, SoundArguments args)
    {
        SoundObject sound = GameEngine.Module<ISoundModule>().PlaySound(new SoundId(soundId), args);
        sounds.RemoveAll(x => x == null);
        if (sound != null)
        {
            sounds.Add(sound);
        }
    }

    /// <summary>
    /// Skipped while a sound of this game with the same id is still playing.
    /// </summary>
    public void PlaySoundUnique(string soundId)
    {
        if (!sounds.Exists(x => x != null && x.name == soundId))
        {
            PlaySound(soundId, null);
        }
    }

    /// <summary>
    /// Stops every sound this game played.
    /// </summary>
    protected void StopAllSounds()
    {
        foreach (SoundObject sound in sounds)
        {
            if (sound != null)
            {
                sound.Dispose();
            }
        }
        sounds.Clear();
    }
}
