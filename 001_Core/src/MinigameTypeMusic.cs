/*
 * Stages a character for each scanned color tag, with an environment, a foreground, an optional
 * curtain and a no-tag idle character all created in InitGame. A scan stops the train. With a
 * curtain, it opens the curtain, or closes it first and sets delayedOpen, and the curtain's Open
 * end spawns the character. Without a curtain, the character spawns at once, or the current one
 * plays Out first. Each clip's OnRewindPlayingEvent drives its next step: In, then Scream repeated
 * ScreamAmount times, then IdlePlaying, with IsDoingEvent and InputLocked held until the screams
 * finish.
 */
using System;
using UnityEngine;

public class MinigameTypeMusic : BaseMinigame
{
    MinigameMusicConfig config;
    GameObject character;
    /// <summary>
    /// Built from the MusicEvents slot at noTagIndex. With HideNoTag it is hidden while a tagged
    /// character is on stage.
    /// </summary>
    GameObject noTagCharacter;
    GameObject environment;
    GameObject environmentForeground;
    GameObject curtain;

    MinigameMusicEvent currentMusicEvent;
    FTRuntime.SwfClip curtainClip;

    /// <summary>
    /// Set when a scan has to wait for a curtain close or an Out sequence to finish. It blocks
    /// further scans until StartIntroSequence or a Close end clears it.
    /// </summary>
    bool delayedOpen = false;
    /// <summary>
    /// Number of Scream ends since the current In sequence finished.
    /// </summary>
    int currentScreamAmount = 0;
    /// <summary>
    /// True from the start of Out until DestroyCurrentCharacter; it blocks moves and a second Out.
    /// </summary>
    bool isAnimatingOut = false;

    /// <summary>
    /// Index of the no-tag slot; the character is created only if MusicEvents has more than five
    /// entries, and that slot needs a Prefab.
    /// </summary>
    const int noTagIndex = 5;

    public override void InitGame()
    {
        base.InitGame();

        config = (MinigameMusicConfig)minigameModule.CurrentConfig;
       
        if (config.Environment != null)
        {
            environment = GameObject.Instantiate(config.Environment);
            environment.transform.localScale = config.EnvironmentScale;
            environment.transform.localEulerAngles = config.EnvironmentOrientation;
            environment.transform.localPosition = config.EnvironmentPosition;
            FTRuntime.SwfClipController swfClipController = environment.GetComponent<FTRuntime.SwfClipController>();
            // A controller on the environment is optional; without one the environment's sequences
            // are not switched.
            if(swfClipController != null)
            {
                swfClipController.OnRewindPlayingEvent += OnEnvironmentSequenceDone;
            }
        }
        if (config.EnvironmentForeground != null)
        {
            environmentForeground = GameObject.Instantiate(config.EnvironmentForeground);
            environmentForeground.transform.localScale = config.EnvironmentForegroundScale;
            environmentForeground.transform.localEulerAngles = config.EnvironmentForegroundOrientation;
            environmentForeground.transform.localPosition = config.EnvironmentForegroundPosition;
            FTRuntime.SwfClipController swfClipController = environmentForeground.GetComponent<FTRuntime.SwfClipController>();
            if (swfClipController != null)
            {
                swfClipController.OnRewindPlayingEvent += OnEnvironmentSequenceDone;
            }
        }

        if (config.Curtain != null)
        {
            curtain = GameObject.Instantiate(config.Curtain);
            curtain.transform.localScale = config.CurtainScale;
            curtain.transform.localEulerAngles = config.CurtainOrientation;
            curtain.transform.localPosition = config.CurtainPosition;
            curtain.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent += OnCurtainSequenceDone;
            curtainClip = curtain.GetComponent<FTRuntime.SwfClip>();
            // The curtain starts closed and idle, which is the state in which a scan can open it
            // directly.
            curtainClip.sequence = config.CurtainIdleCloseSequence;
        }

        if (config.MusicEvents.Length > noTagIndex)
        {
            var noTagEvent = config.MusicEvents[noTagIndex];
            noTagCharacter = GameObject.Instantiate(noTagEvent.Prefab);
            noTagCharacter.transform.localScale = noTagEvent.Scale;
            noTagCharacter.transform.localEulerAngles = noTagEvent.Orientation;
            noTagCharacter.transform.localPosition = noTagEvent.Position;
            noTagCharacter.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent += OnNoTagSequenceDone;
            noTagCharacter.GetComponent<FTRuntime.SwfClip>().sequence = config.NoTagInSequence;
        }
    }

    public override void ExitGame()
    {
        base.ExitGame();

        if (curtain != null)
            curtain.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent -= OnCurtainSequenceDone;
        if (noTagCharacter != null)
        {
            noTagCharacter.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent -= OnNoTagSequenceDone;
            UnityEngine.Object.Destroy(noTagCharacter.gameObject);
        }
        if (environment != null)
        {
            FTRuntime.SwfClipController swfClipController = environment.GetComponent<FTRuntime.SwfClipController>();
            if (swfClipController != null)
            {
                swfClipController.OnRewindPlayingEvent -= OnEnvironmentSequenceDone;
            }
        }
        if (environmentForeground != null)
        {
            FTRuntime.SwfClipController swfClipController = environmentForeground.GetComponent<FTRuntime.SwfClipController>();
            if (swfClipController != null)
            {
                swfClipController.OnRewindPlayingEvent -= OnEnvironmentSequenceDone;
            }
        }
        DestroyCurrentCharacter();
    }

    public override void OnMoveBackwardClicked()
    {
        if (IsDoingEvent || isAnimatingOut)
            return;
        
        base.OnMoveBackwardClicked();
    }

    public override void OnMoveForwardClicked()
    {
        if (IsDoingEvent || isAnimatingOut)
            return;
        
        base.OnMoveForwardClicked();
    }

    /// <summary>
    /// With a curtain, closes it unless it is already closing or closed. Without one, starts the
    /// character's Out sequence once.
    /// </summary>
    protected override void StartOutAnimation()
    {
        base.StartOutAnimation();
        if (curtainClip != null)
        {
            if (curtainClip.sequence != config.CurtainCloseSequence
                       && curtainClip.sequence!=config.CurtainIdleCloseSequence
                       && curtainClip.sequence != config.CurtainIdleCloseMovingSequence)
            {
                curtainClip.sequence = config.CurtainCloseSequence;
            }
        }
        else if (character != null)
        {
            if(isAnimatingOut)
            {
                return;
            }
            isAnimatingOut = true;
            character.GetComponent<FTRuntime.SwfClip>().sequence = config.OutSequence;
        }
    }

    public override void OnColorTagScanned(ColorTag color)
    {
        Debug.LogFormat("Tag of color {0} detected", color);

        if (delayedOpen)
            return;

        int index = GetColorIndex(color);

        // An unknown color or an empty slot is dropped before the base handler runs.
        if (index == -1 || config.MusicEvents[index] == null)
            return;

        base.OnColorTagScanned(color);

        StopAllSounds();

        currentMusicEvent = config.MusicEvents[GetColorIndex(color)];

        trainModule.SetSpeed(0.0f, false, false);

        if (curtainClip != null)
        {
            // A closed curtain opens at once. For example, if a scan arrives while the curtain is
            // mid-Open, only delayedOpen is set; when Open ends, StartIntroSequence spawns the new
            // event's character and clears the flag.
            if (curtainClip.sequence == config.CurtainIdleCloseMovingSequence
                        || curtainClip.sequence == config.CurtainIdleCloseSequence)
            {
                delayedOpen = false;
                curtainClip.sequence = config.CurtainOpenSequence;
            }
            else
            {
                delayedOpen = true;
                // An open idle curtain starts closing; the Close end destroys the character and
                // reopens the curtain because delayedOpen is set.
                if (curtainClip.sequence == config.CurtainIdleOpenSequence)
                    curtainClip.sequence = config.CurtainCloseSequence;
            }
        }
        else if (character == null)
        {
            StartIntroSequence();
        }
        else
        {
            // The Out end in OnSequenceDone sees delayedOpen and spawns the new event's character.
            delayedOpen = true;
            StartOutAnimation();
        }
    }

    protected override int GetCurrentEventColorIndex()
    {
        for (int i = 0; i < config.MusicEvents.Length; ++i)
        {
            if (config.MusicEvents[i] == currentMusicEvent)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Does nothing for an empty event or prefab. Otherwise it locks input and creates the
    /// character, whose In end is handled by OnSequenceDone.
    /// </summary>
    void StartIntroSequence()
    {
        if (currentMusicEvent == null || currentMusicEvent.Prefab == null)
            return;
        
        IsDoingEvent = true;
        InputLocked = true;

        // The no-tag character is hidden while a tagged character plays, and shown again when that
        // character's Out sequence or the curtain's close ends.
        if (noTagCharacter != null && config.HideNoTag)
            noTagCharacter.SetActive(false);

        delayedOpen = false;
        character = GameObject.Instantiate(currentMusicEvent.Prefab);
        character.transform.localScale = currentMusicEvent.Scale;
        character.transform.localEulerAngles = currentMusicEvent.Orientation;
        character.transform.localPosition = currentMusicEvent.Position;
        character.GetComponent<FTRuntime.SwfClip>().sequence = config.InSequence;
        character.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent += OnSequenceDone;
    }

    /// <summary>
    /// After each loop of the environment, picks the still or moving sequence from the train's
    /// current idle state.
    /// </summary>
    void OnEnvironmentSequenceDone(FTRuntime.SwfClipController controller)
    {
        FTRuntime.SwfClip environmentSwf = controller.GetComponent<FTRuntime.SwfClip>();

        environmentSwf.sequence = trainModule.IsIdleInApp ? config.EnvironmentNoMovingSequence : config.EnvironmentMovingSequence;
    }

    /// <summary>
    /// A Close end restores the no-tag character and removes the tagged one, then reopens if a scan
    /// is waiting. An Open end settles into IdleOpen and spawns the character. Any closed state
    /// then picks its idle variant; after a reopen the sequence is Open, so that step is skipped.
    /// </summary>
    void OnCurtainSequenceDone(FTRuntime.SwfClipController controller)
    {
        if (curtainClip.sequence == config.CurtainCloseSequence)
        {
            // As after an Out sequence, the no-tag character comes back once the tagged one is gone.
            if (noTagCharacter != null && config.HideNoTag)
                noTagCharacter.SetActive(true);

            DestroyCurrentCharacter();

            if (delayedOpen)
            {
                delayedOpen = false;
                curtainClip.sequence = config.CurtainOpenSequence;
            }
        }
        else if (curtainClip.sequence == config.CurtainOpenSequence)
        {
            curtainClip.sequence = config.CurtainIdleOpenSequence;
            StartIntroSequence();
        }
		
		if (curtainClip.sequence == config.CurtainCloseSequence ||
			curtainClip.sequence == config.CurtainIdleCloseSequence || 
						curtainClip.sequence == config.CurtainIdleCloseMovingSequence)
		{
			curtainClip.sequence = trainModule.IsIdleInApp ? config.CurtainIdleCloseSequence : config.CurtainIdleCloseMovingSequence;
		}
    }

    void OnNoTagSequenceDone(FTRuntime.SwfClipController controller)
    {
        FTRuntime.SwfClip noTagSwf = controller.GetComponent<FTRuntime.SwfClip>();

        // The no-tag character loops the still or moving idle sequence to match the train.
        noTagSwf.sequence = trainModule.IsIdleInApp ? config.NoTagIdleSequence : config.NoTagIdleMovingSequence;
    }

    /// <summary>
    /// For example, with ScreamAmount 2: the In end resets the count and starts Scream; the first
    /// Scream end makes the count 1, and the sequence is left unchanged; the second makes it 2,
    /// which unlocks input and switches to IdlePlaying. With ScreamAmount 0, the In end goes
    /// straight to IdlePlaying and unlocks input.
    /// </summary>
    void OnSequenceDone (FTRuntime.SwfClipController controller)
    {
        FTRuntime.SwfClip characterClip = controller.GetComponent<FTRuntime.SwfClip>();

        if (characterClip.sequence == config.InSequence)
        {
            currentScreamAmount = 0;
            characterClip.sequence = currentMusicEvent.ScreamAmount == 0 ?
                config.IdlePlayingSequence : config.Scream;

            if (currentMusicEvent.ScreamAmount == 0)
            {
                IsDoingEvent = false;
                InputLocked = false;
            }
        }
        else if (characterClip.sequence == config.Scream)
        {
            currentScreamAmount++;
            if (currentScreamAmount >= currentMusicEvent.ScreamAmount)
            {
                IsDoingEvent = false;
                InputLocked = false;
                characterClip.sequence = config.IdlePlayingSequence;
            }
        }
        else if (characterClip.sequence == config.IdlePlayingSequence)
        {
        }
        else if (characterClip.sequence == config.OutSequence)
        {
            if (noTagCharacter != null && config.HideNoTag)
                noTagCharacter.SetActive(true);
            
            DestroyCurrentCharacter();
            
            // A waiting scan spawns its character now; otherwise the event is cleared so
            // GetCurrentEventColorIndex stops matching it.
            if (delayedOpen)
                StartIntroSequence();
            else
                currentMusicEvent = null;
        }
    }

    /// <summary>
    /// Resets isAnimatingOut so moves and Out work again, and unsubscribes before destroying the
    /// character.
    /// </summary>
    void DestroyCurrentCharacter ()
    {
        if (character == null)
            return;

        isAnimatingOut = false;

        character.GetComponent<FTRuntime.SwfClipController>().OnRewindPlayingEvent -= OnSequenceDone;
        Destroy (character.gameObject);
    }
}
