/*
 * Character minigame: builds an environment and an animated SwfClip character from a
 * MinigameCharacterConfig, then reacts to scanned color tags. A tag maps to an event by index.
 * PlayEvent marks the event as running and starts a coroutine that drives the train through the
 * event's moves, while PlayAnimation swaps in the event's prefab if it has one and plays its
 * in-sequence. OnSequenceDone, hooked to the clip controller's rewind, steps from in to idle to
 * out, then restores the default character and sequence and replays a tag that came in while busy.
 */
using System.Collections;
using FTRuntime;
using UnityEngine;

public class MinigameTypeCharacters : BaseMinigame
{
    GameObject character;
    GameObject nextCharacter;

    SwfClip clip;
    SwfClipController clipController;
    MinigameCharacterConfig config;
    MinigameCharacterEvent currentEvent;
    bool isAnimatingOut;
    /// <summary>
    /// At most one queued tag; ColorTag.None means nothing is pending.
    /// </summary>
    ColorTag delayedEvent;
    /// <summary>
    /// Handle of the running PlaySequence coroutine; the coroutine sets it back to null when it
    /// finishes.
    /// </summary>
    Coroutine eventCoroutine;

    public override void InitGame()
    {
        base.InitGame();

        // The current config must be a MinigameCharacterConfig or the cast throws; Init runs
        // before any of its values are read.
        config = (MinigameCharacterConfig)minigameModule.CurrentConfig;
        config.Init();

        if (config.Environment != null)
        {
            var environmentGo = GameObject.Instantiate(config.Environment);
            environmentGo.transform.localScale = config.EnvironmentScale;
            environmentGo.transform.localEulerAngles = config.EnvironmentOrientation;
            environmentGo.transform.localPosition = config.EnvironmentPosition;
        }

        //* Character
        if (config.Character != null)
        {
            CreateCharacter(config.Character);

            // The character starts on the config's default sequence.
            clip.sequence = config.DefaultSequenceName;
        }

    }

    protected override int GetCurrentEventColorIndex()
    {
        // Gives the slot of the current event, for example 2 when it sits third in the array, or
        // -1 when no event is active.
        for (int i = 0; i < config.MinigameCharacterEvents.Length; i++)
        {
            if (config.MinigameCharacterEvents[i] == currentEvent)
            {
                return i;
            }
        }
        return -1;
    }

    void CreateCharacter(GameObject prefab)
    {
        character = GameObject.Instantiate(prefab);
        character.transform.localScale = config.CharacterScale;
        character.transform.localEulerAngles = config.CharacterOrientation;
        character.transform.localPosition = config.CharacterPosition;

        clip = character.GetComponent<SwfClip>();
        clipController = character.GetComponent<SwfClipController>();

        // Each character instance gets its own subscription; every place that destroys the
        // character unsubscribes first.
        clipController.OnRewindPlayingEvent += OnSequenceDone;
    }

    protected override void StartOutAnimation()
    {
        base.StartOutAnimation();

        // Skipped when no event is active or the out animation has already started.
        if (currentEvent == null || isAnimatingOut == true)
        {
            return;
        }

        isAnimatingOut = true;

        if (eventCoroutine != null)
        {
            // Stops the train move sequence early instead of letting it run to the end.
            GameEngine.CoroutineStopper(eventCoroutine);
        }

        OnForceHideHighlights();

        IsDoingEvent = false;

        // Jumps straight to the out sequence, skipping any remaining idle loops.
        clip.sequence = currentEvent.AnimationOutTrigger;
    }

    public override void ExitGame()

    {
        base.ExitGame();

        if (eventCoroutine != null)
        {
            GameEngine.CoroutineStopper(eventCoroutine);
        }

        // The controller is null when no character was ever created, so there is nothing to
        // unsubscribe or destroy.
        if (clipController == null)
        {
            return;
        }

        clipController.OnRewindPlayingEvent -= OnSequenceDone;
        GameObject.Destroy(character);
    }

    void OnSequenceDone(SwfClipController controller)
    {
        if (currentEvent != null)
        {
            // Each rewind moves the event forward one step: in goes to idle, idle repeats until an
            // out is requested, and out ends the event.
            if (clip.sequence == currentEvent.AnimationInTrigger)
            {
                clip.sequence = currentEvent.AnimationIdleTrigger;
            }
            else if (clip.sequence == currentEvent.AnimationIdleTrigger)
            {
                if (isAnimatingOut == true)
                {
                    clip.sequence = currentEvent.AnimationOutTrigger;
                }
            }
            else if (clip.sequence == currentEvent.AnimationOutTrigger)
            {
                // An event with its own prefab replaced the character, so the default character is
                // rebuilt before the sequence is reset.
                if (currentEvent.Prefab != null)
                {
                    if (clipController != null)
                    {
                        clipController.OnRewindPlayingEvent -= OnSequenceDone;
                    }
                    GameObject.Destroy(character);
                    CreateCharacter(config.Character);
                }
                // Picks the idle or moving default sequence from the train's current state.
                clip.sequence = (trainModule.IsIdleInApp ? config.DefaultSequenceName : config.DefaultMovingSequenceName);

                currentEvent = null;

                IsDoingEvent = false;

                // A tag queued during the event now starts its own event, and the queue is
                // emptied.
                if (delayedEvent != ColorTag.None)
                {
                    PlayEvent(delayedEvent);
                    PlayAnimation(delayedEvent);
                    delayedEvent = ColorTag.None;
                }
            }
        }
        else
        {
            // With no event active, every rewind picks the idle or moving sequence again, so the
            // animation follows the train's state.
            clip.sequence = (trainModule.IsIdleInApp ? config.GetSequenceName : config.GetMovingSequenceName);
        }
    }

    public override void OnColorTagScanned(ColorTag color)
    {
        UnityEngine.Debug.LogFormat("Tag of color {0} detected", color);

        // Tags are ignored while an event runs or before a character exists.
        if (IsDoingEvent == true || clip == null)
        {
            return;
        }

        base.OnColorTagScanned(color);

        StopAllSounds();

        // Starts at once only from an idle sequence; otherwise the first tag is queued and later
        // ones are dropped until it plays.
        if (config.IsIdleSequence(clip.sequence) == true)
        {
            PlayEvent(color);

            PlayAnimation(color);
        }
        else
        {
            if (delayedEvent == ColorTag.None)
            {
                delayedEvent = color;
            }
        }
    }

    void PlayAnimation(ColorTag color)
    {
        var index = GetColorIndex(color);

        // Guards the lookup; for example, an index of 3 with only three events, or an empty slot,
        // does nothing.
        if (index < 0 || config.MinigameCharacterEvents.Length <= index || config.MinigameCharacterEvents[index] == null)
        {
            return;
        }

        currentEvent = config.MinigameCharacterEvents[index];

        if (currentEvent.Prefab != null)
        {
            if (clipController != null)
            {
                clipController.OnRewindPlayingEvent -= OnSequenceDone;
            }
            GameObject.Destroy(character);
            // CreateCharacter subscribes the new controller, so the sequence chain carries on with
            // the event prefab.
            CreateCharacter(currentEvent.Prefab);
        }

        clip.sequence = config.MinigameCharacterEvents[index].AnimationInTrigger;

    }

    void PlayEvent(ColorTag color)
    {
        var index = GetColorIndex(color);

        if (index < 0 || config.MinigameCharacterEvents.Length <= index || config.MinigameCharacterEvents[index] == null)
        {
            return;
        }

        currentEvent = config.MinigameCharacterEvents[index];
        // Reset so a later StartOutAnimation is not blocked by the previous event.
        isAnimatingOut = false;

        IsDoingEvent = true;

        // Train moves run alongside the animation; StartOutAnimation and ExitGame can stop them
        // through this handle.
        eventCoroutine = GameEngine.CoroutineRunner(PlaySequence(config.MinigameCharacterEvents[index]));
    }

    IEnumerator PlaySequence(MinigameCharacterEvent minigameCharacterEvent)
    {
        for (int i = 0; i < minigameCharacterEvent.Moves.Length; i++)
        {
            // Each move finishes before the next one starts, in array order.
            yield return trainModule.PlaySequence(minigameCharacterEvent.Moves[i]);
        }

        // Cleared before the final stop so a finished run is not stopped again.
        eventCoroutine = null;
        //Ensure we stop the train at the end
        trainModule.SetSpeed(0, false, false);
    }
}
