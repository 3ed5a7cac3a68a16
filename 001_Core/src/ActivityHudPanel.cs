/*
 * Base HUD panel for an activity: it sends the stop, horn and move buttons to the current minigame
 * or, when none is running, straight to the train controller, and it shows minigame events on
 * screen. Start looks up the sound, train and minigame modules through GameEngine and subscribes
 * to the current minigame's events, which OnDestroy removes again. Start reads CurrentMinigame
 * without a null check, so a minigame must exist by then. Color tag scans light the matching
 * highlight and input locks dim the button icons. isInEvent, which is set between OnEventStarted
 * and OnEventDone, keeps highlights on screen while the train moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.DataTypes;
using Core.Interface;
using ZenvaRio;

public class ActivityHudPanel : MonoBehaviour
{
    [SerializeField] private Button[] colorTags;
    [SerializeField] private Image[] buttonsIcon;
    [SerializeField] private GameObject[] highlights;

    private SoundId clickSound = new SoundId("LEGO_Button_01");
    
    protected ITrainControllerModule trainModule;
    protected IMinigameModule minigameModule;
    private ISoundModule soundModule;
    protected bool isInEvent;
    
    protected virtual void Start()
    {
        HideHighlights();

        soundModule = GameEngine.Module<ISoundModule>();
        
        trainModule = GameEngine.Module<ITrainControllerModule>();
        minigameModule = GameEngine.Module<IMinigameModule>();
        
        minigameModule.CurrentMinigame.OnForceHideHighlight += OnForceHideHighlight;
        minigameModule.CurrentMinigame.OnEventDone += OnEventDone;
        minigameModule.CurrentMinigame.OnEventStarted += OnEventStarted;
        minigameModule.CurrentMinigame.OnInputLocked += OnInputLocked;
        minigameModule.CurrentMinigame.OnInputUnlocked += OnInputUnlocked;
        minigameModule.CurrentMinigame.OnColorTagScannedCallback += OnColorTagScanned;

        foreach (Button colorTag in colorTags)
        {
            if (colorTag != null)
            {
                colorTag.interactable = false;
            }
        }
    }

    /// <summary>
    /// Ticks the train controller every frame; trainModule stays null until Start runs, hence the
    /// check.
    /// </summary>
    void Update()
    {
        if (trainModule != null)
        {
            trainModule.Update();
        }
    }

    protected virtual void OnDestroy()
    {
        if (minigameModule.CurrentMinigame != null)
        {
            minigameModule.CurrentMinigame.OnForceHideHighlight -= OnForceHideHighlight;
            minigameModule.CurrentMinigame.OnEventDone -= OnEventDone;
            minigameModule.CurrentMinigame.OnInputLocked -= OnInputLocked;
            minigameModule.CurrentMinigame.OnInputUnlocked -= OnInputUnlocked;
            minigameModule.CurrentMinigame.OnEventStarted -= OnEventStarted;
            minigameModule.CurrentMinigame.OnColorTagScannedCallback -= OnColorTagScanned;
        }
    }

    /// <summary>
    /// Every tag button is made non-interactable first; a color the minigame does not know (an
    /// index below zero) then leaves the panel at that.
    /// </summary>
    private void OnColorTagScanned(ColorTag color)
    {
        foreach (Button colorTag in colorTags)
        {
            if (colorTag != null)
            {
                colorTag.interactable = false;
            }
        }

        int colorIndex = minigameModule.CurrentMinigame.GetColorIndex(color);
        if (colorIndex < 0)
            return;

        HighlightColor(colorIndex);

        HideHighlights();
        // After all others are hidden, only the highlight at the scanned index is shown; an index
        // past the end of highlights, or a null slot, shows none.
        if (colorIndex >= 0 && colorIndex < highlights.Length && highlights[colorIndex] != null)
        {
            highlights[colorIndex].SetActive(true);
        }
    }

    private void OnInputLocked()
    {
        ChangeButtonsAlpha(0.4f);
    }

    /// <summary>
    /// Changes only the alpha channel and keeps each icon's RGB: 0.4 while input is locked, 1 when
    /// it is unlocked.
    /// </summary>
    private void ChangeButtonsAlpha(float alpha)
    {
        foreach (var image in buttonsIcon)
        {
            Color c = image.color;
            c.a = alpha;
            image.color = c;
        }
    }

    private void OnInputUnlocked()
    {
        ChangeButtonsAlpha(1f);
    }

    private void OnForceHideHighlight()
    {
        HideHighlights();
    }

    private void OnEventDone()
    {
        isInEvent = false;
    }

    private void OnEventStarted(int index)
    {
        isInEvent = true;
    }


    /// <summary>
    /// With no minigame running, the train is stopped directly at speed 0; otherwise the minigame
    /// decides what a stop does.
    /// </summary>
    public void OnStopButtonClick()
    {
        if (minigameModule.CurrentMinigame == null)
        {
            trainModule.SetSpeed(0.0f, false);
        }
        else
        {
            minigameModule.CurrentMinigame.OnStopClicked();
        }
    }

    public void OnHornButtonClick()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>()
        {
            {"Action", "HornPressed"}
        };
        
        // Tracked on every press, before deciding who handles the horn.
        AnalyticsManager.Instance.TrackCustom("Acitivty Hud", parameters);
        
        if (minigameModule.CurrentMinigame == null)
        {
            trainModule.PlaySound(LEGOSoundPlayer.LESoundPlayerSound.Sound4);
        }
        else
        {
            minigameModule.CurrentMinigame.OnHornClicked();
        }
    }

    public virtual void OnMoveForwardButtonClick()
    {
        // A fake train ignores move presses completely: highlights are not cleared and no minigame
        // is told.
        if (trainModule.IsFakeTrain)
        {
            return;
        }
        
        OnTrainMove();

        if (minigameModule.CurrentMinigame == null)
        {
            // Full forward speed is 1.0; the backward button uses -1.0.
            trainModule.SetSpeed(1.0f, false);
        }
        else
        {
            minigameModule.CurrentMinigame.OnMoveForwardClicked();
        }
    }

    public virtual void OnMoveBackwardButtonClick()
    {
        if (trainModule.IsFakeTrain)
        {
            return;
        }
        
        OnTrainMove();

        if (minigameModule.CurrentMinigame == null)
        {
            trainModule.SetSpeed(-1.0f, false);
        }
        else
        {
            minigameModule.CurrentMinigame.OnMoveBackwardClicked();
        }


    }

    /// <summary>
    /// Hook that runs before either move is sent on; it clears highlights and disables tag buttons,
    /// except during an event, so that event's highlight stays visible.
    /// </summary>
    protected virtual void OnTrainMove()
    {
        if (!isInEvent)
        {
            HideHighlights();
        }
    }

    private void HideHighlights()
    {
        foreach (GameObject highlight in highlights)
        {
            if (highlight != null)
            {
                highlight.SetActive(false);
            }
        }

        foreach (Button colorTag in colorTags)
        {
            if (colorTag != null)
            {
                colorTag.interactable = false;
            }
        }
    }

    public void OnClickColorCheat(int color)
    {

    }

    /// <summary>
    /// An index outside colorTags, or one pointing at an empty slot, is ignored.
    /// </summary>
    private void HighlightColor(int index)
    {
        if (index < 0 || colorTags.Length <= index || colorTags[index] == null)
        {
            return;
        }

        colorTags[index].interactable = true;
    }
}
