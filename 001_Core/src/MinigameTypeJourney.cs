/*
 * Runs a minigame in which a scanned color tag stops the train and spawns that tag's character,
 * whose SWF clip advances through In, Action, Idle and Out sequences each time its controller
 * raises OnRewindPlayingEvent. A move request sends the character to Out, and the train restarts
 * in one of four ways: at once, when Out ends (DelayedMove), after a broken rail is swapped back,
 * or when a transition animation ends. With MultipleAnims, a new scan hands the running character
 * to the old-character fields so two can play at once. While either stored transition callback is
 * set, both scans and moves are refused.
 */
using FTRuntime;
using System.Collections;
using UnityEngine;

public class MinigameTypeJourney : BaseMinigame
{
    /// <summary>
    /// Cast from the module's current config in InitGame, which has to run before any other member
    /// reads it.
    /// </summary>
    MinigameJourneyConfig config;
    GameObject character;

    SwfClip clip;
    SwfClipController clipController;
    /// <summary>
    /// Event whose character is showing or about to spawn; null means no event, and
    /// GetCurrentEventColorIndex matches it by reference.
    /// </summary>
    MinigameJourneyEvent currentEvent;
    /// <summary>
    /// Time.time after which an Idle end switches to Action; set when an Action sequence ends.
    /// </summary>
    float nextActionTime = 0;
    /// <summary>
    /// Speed kept by MoveTrain and applied by OnSequenceDone or OnOldSequenceDone when an Out
    /// sequence ends, but only if config.DelayedMove is set.
    /// </summary>
    float delayedSpeed;

    /// <summary>
    /// Normal rail hidden while brokenRails stands in its place; picked by UpdateClosestRails and
    /// reset to null when the swap is undone.
    /// </summary>
    GameObject rails = null;
    GameObject brokenRails = null;

    /// <summary>
    /// Character handed over by PlaySequence. While it exists and an event runs, OnColorTagScanned
    /// ignores further scans.
    /// </summary>
    GameObject oldCharacter;
    SwfClip oldClip;
    SwfClipController oldClipController;
    MinigameJourneyEvent oldEvent;

    /// <summary>
    /// Set by StartFx and run by OnTransitionAnimSequenceDone, the mid callback when the
    /// transition's In sequence ends and the out callback when its Out sequence ends; each is
    /// cleared after it runs.
    /// </summary>
    System.Action transitionMidCallback;
    System.Action transitionOutCallback;
    /// <summary>
    /// Speed given to the train once the transition's Out sequence ends; PlaySequence passes 0 so
    /// the train stays stopped.
    /// </summary>
    float afterTransitionSpeed;

    /// <summary>
    /// Pending DelayedFuncCall for a rail swap; StartOutAnimation stops it, so a swap can be
    /// cancelled by a move.
    /// </summary>
    Coroutine coroutine;
    /// <summary>
    /// Running PlaySequence; reset to null at the end of a run that reaches the spawn step.
    /// </summary>
    Coroutine playSequenceCoroutine;

    public override void InitGame()
    {
        base.InitGame();

        config = (MinigameJourneyConfig)minigameModule.CurrentConfig;
    }

    public override void ExitGame()
    {
        base.ExitGame();

        DestroyPrefab();
        DestroyOldPrefab();
        OnCurrentEventDone();
    }

    /// <summary>
    /// Linear search by reference through the configured events; returns -1 when currentEvent is
    /// not among them.
    /// </summary>
    protected override int GetCurrentEventColorIndex()
    {
        for (int i = 0; i < config.MinigameJourneyEvents.Length; ++i)
        {
            if (config.MinigameJourneyEvents[i] == currentEvent)
                return i;
        }
        return -1;
    }

    public override void OnMoveForwardClicked()
    {
        MoveTrain(1.0f);
    }

    public override void OnMoveBackwardClicked()
    {
        MoveTrain(-1.0f);
    }

    /// <summary>
    /// Stops any pending rail swap, then switches the character to Out unless it has no clip or is
    /// already playing Out.
    /// </summary>
    protected override void StartOutAnimation()
    {
        base.StartOutAnimation();

        StopAllSounds();

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        if (clip == null || clip.sequence == currentEvent.OutSequence)
            return;

        clip.sequence = currentEvent.OutSequence;
    }

    public override void OnColorTagScanned(ColorTag color)
    {
        Debug.LogFormat("Tag of color {0} detected at {1}", color, Time.time);
        // While an event runs, a new scan is accepted only with MultipleAnims and no old character
        // still on screen.
        if (IsDoingEvent && (!config.MultipleAnims || oldCharacter != null))
            return;
        if (transitionMidCallback != null || transitionOutCallback != null)
            return;

        base.OnColorTagScanned (color);

        StopAllSounds();

        // A scan still waiting for the train to slow down gives way to this one, so only one
        // character spawns.
        if (playSequenceCoroutine != null)
            StopCoroutine(playSequenceCoroutine);

        playSequenceCoroutine = StartCoroutine(PlaySequence (color));
    }

    /// <summary>
    /// Waits in scaled seconds, then calls the action if it is not null.
    /// </summary>
    IEnumerator DelayedFuncCall (float delay, System.Action function)
    {
        yield return new WaitForSeconds(delay);

        if (function != null)
            function();
    }

    /// <summary>
    /// Requests are ignored while a transition animation is pending. Otherwise one of four branches
    /// runs, in order: broken rail, transition animation, immediate move, delayed move.
    /// </summary>
    void MoveTrain (float speed)
    {
        if (transitionOutCallback != null || transitionMidCallback != null)
            return;

        OnForceHideHighlights();
        StopAllSounds();

        // Cancels a scan that is still waiting for the train to slow down, so the event it would
        // spawn never appears after the user asked to move. Without a character of its own, that
        // event is dropped as well.
        if (playSequenceCoroutine != null)
        {
            StopCoroutine(playSequenceCoroutine);
            playSequenceCoroutine = null;
            IsDoingEvent = false;
            if (character == null)
                currentEvent = null;
        }

        // The character plays Out and the normal rail returns after DelayOutSequence seconds. This
        // branch does not set the speed itself; OnSequenceDone applies delayedSpeed when Out ends,
        // and only if DelayedMove is set.
        if (brokenRails != null)
        {
            StartOutAnimation ();
            // StartOutAnimation has to run first, because it stops the coroutine field and would
            // otherwise cancel this new swap.
            coroutine = StartCoroutine (DelayedFuncCall (currentEvent.DelayOutSequence, SwapBrokenRailToNormalOne));
            delayedSpeed = speed;
        }
        else if (currentEvent != null && currentEvent.TransitionAnimPrefab != null)
            StartFx (DestroyPrefab, OnCurrentEventDone, speed);
        else if (clip == null || !config.DelayedMove)
        {
            // No character to wait for, or DelayedMove is off, so the train moves now while Out
            // plays.
            StartOutAnimation();
            trainModule.SetSpeed (speed, false, false);
        }
        else
        {
            StartOutAnimation();
            // Out plays first, and OnSequenceDone sets the train to delayedSpeed when Out ends.
            delayedSpeed = speed;
        }
    }

    void OnCurrentEventDone ()
    {
        currentEvent = null;
        IsDoingEvent = false;
    }

    /// <summary>
    /// Resolves the color to an event, optionally hands over the running character, stops the
    /// train, optionally waits for it to slow, then spawns the event along one of three paths.
    /// </summary>
    IEnumerator PlaySequence (ColorTag color)
    {
        int index = GetColorIndex (color);
        // An unknown color ends the run without touching the current event.
        if (index == - 1)
            yield break;

        // The running character is handed over to the old slots and moves to OnOldSequenceDone, so
        // its Out end no longer clears the new current event. An event whose character never
        // spawned has none to hand over.
        if (config.MultipleAnims && currentEvent != null && character != null)
        {
            StartOutAnimation ();
            oldEvent = currentEvent;
            oldCharacter = character;
            oldClip = clip;
            oldClipController = clipController;

            // The new character later subscribes OnSequenceDone on its own controller, so the old
            // controller is switched to the old-character handler.
            clipController.OnRewindPlayingEvent -= OnSequenceDone;
            oldClipController.OnRewindPlayingEvent += OnOldSequenceDone;
        }

        currentEvent = config.MinigameJourneyEvents[index];
        // An empty slot leaves currentEvent null and IsDoingEvent unchanged.
        if (currentEvent == null)
            yield break;
        
        IsDoingEvent = true;

        trainModule.SetSpeed (0, false, false);

        if (!config.SpawnRightAway)
        {
            // Checked once per frame on the absolute speed, so reverse motion also counts. For
            // example, with a threshold of 0.2 and a speed of -0.5, it keeps waiting.
            while (Mathf.Abs(trainModule.InAppSpeed) > config.TrainSpeedThreshold)
                yield return new WaitForEndOfFrame();
        }

        if (currentEvent.RailPrefab != null)
        {
            // The character spawns now and the rail is replaced after DelayInSequence seconds. The
            // coroutine is stored so that a move before then cancels the swap.
            coroutine = StartCoroutine (DelayedFuncCall (currentEvent.DelayInSequence, SwapRailToBrokenOne));

            CreateCurrentEventPrefab ();
        }
        else if (currentEvent.TransitionAnimPrefab != null)
            StartFx (CreateCurrentEventPrefab, OnTransitionDone, 0.0f);
        else
            CreateCurrentEventPrefab ();
        
        playSequenceCoroutine = null;
    }

    /// <summary>
    /// Does nothing, but as a non-null out callback it keeps transitionOutCallback set until the
    /// transition finishes.
    /// </summary>
    void OnTransitionDone ()
    {
    }

    /// <summary>
    /// The prefab needs SwfClip and SwfClipController components. z is offset by the camera, and
    /// with SpawnRightAway also by the remaining train speed. For example, with CharacterPosition.z
    /// 5, camera z 100, InAppSpeed 2 and SpawnDistanceFactor 3, z becomes 111.
    /// </summary>
    void CreateCurrentEventPrefab ()
    {
        if (currentEvent.Prefab != null)
        {
            character = GameObject.Instantiate(currentEvent.Prefab);
            character.transform.localScale = config.CharacterScale;
            character.transform.localEulerAngles = config.CharacterOrientation;
            Vector3 position = config.CharacterPosition;
            position.z += GameEngine.Module<ICameraModule>().CamerasPositionZ;
            if (config.SpawnRightAway)
                position.z += trainModule.InAppSpeed * trainModule.Config.SpawnDistanceFactor;
            character.transform.localPosition = position;

            clip = character.GetComponent <SwfClip>();
            clipController = character.GetComponent <SwfClipController>();
            clipController.OnRewindPlayingEvent += OnSequenceDone;

            clip.sequence = currentEvent.InSequence;
        }
    }

    /// <summary>
    /// The callbacks are stored before the animation is created. The spawned object is not kept in
    /// a field; OnTransitionAnimSequenceDone destroys it when its Out sequence ends.
    /// </summary>
    void StartFx (System.Action midCallback, System.Action outCallback, float speed)
    {
        transitionMidCallback = midCallback;
        transitionOutCallback = outCallback;
        afterTransitionSpeed = speed;

        if (currentEvent.TransitionAnimPrefab != null)
        {
            GameObject newAnim = GameObject.Instantiate(currentEvent.TransitionAnimPrefab);
            newAnim.transform.localScale = currentEvent.TransitionAnimScale;
            newAnim.transform.localEulerAngles = currentEvent.TransitionAnimOrientation;
            Vector3 position = currentEvent.TransitionAnimPosition;
            position.z += GameEngine.Module<ICameraModule>().CamerasPositionZ;
            newAnim.transform.localPosition = position;

            newAnim.GetComponent<SwfClipController>().OnRewindPlayingEvent += OnTransitionAnimSequenceDone;
            SwfClip shockClip = newAnim.GetComponent<SwfClip>();
            shockClip.sequence = currentEvent.RailAnimInSequence;
        }
    }

    /// <summary>
    /// The broken rail copies the found rail's parent, scale, rotation and world position, and the
    /// original is deactivated rather than destroyed so that SwapBrokenRailToNormalOne can show it
    /// again.
    /// </summary>
    void SwapRailToBrokenOne ()
    {
        UpdateClosestRails ();

        brokenRails = GameObject.Instantiate(currentEvent.RailPrefab, rails.transform.parent);
        brokenRails.transform.localScale = rails.transform.localScale;
        brokenRails.transform.localEulerAngles = rails.transform.localEulerAngles;
        brokenRails.transform.position = rails.transform.position;

        rails.SetActive(false);
    }

    void SwapBrokenRailToNormalOne ()
    {
        if (brokenRails != null)
            Destroy(brokenRails);
        brokenRails = null;
        rails.SetActive(true);
        rails = null;
    }

    /// <summary>
    /// Picks the first rail whose z lies within DistanceBetweenRail of a point two rail distances
    /// ahead of the camera. For example, with camera z 10 and distance 4 the target is 18, and z
    /// from 14 to 22 qualifies. If no rail matches, rails is left unchanged.
    /// </summary>
    void UpdateClosestRails ()
    {
        float position = GameEngine.Module<ICameraModule>().CamerasPositionZ;
        var allRails = minigameModule.CurrentMinigame.AllRails;
        foreach (GameObject rail in allRails)
        {
            float distance = Mathf.Abs(rail.transform.position.z - position - 2 * GameEngine.Module<IGameModule>().Config.DistanceBetweenRail);
            if (distance <= GameEngine.Module<IGameModule>().Config.DistanceBetweenRail)
            {
                rails = rail;
                break;
            }
        }
    }

    /// <summary>
    /// At the end of the transition's In sequence, runs the mid callback and switches to Out. At
    /// the end of Out, runs the out callback, destroys the animation and sets the train speed.
    /// Nothing happens once currentEvent is null.
    /// </summary>
    void OnTransitionAnimSequenceDone (SwfClipController controller)
    {
        SwfClip shockClip = controller.GetComponent<SwfClip>();
        if (currentEvent == null)
            return;
        
        if (shockClip.sequence == currentEvent.RailAnimInSequence)
        {
            if (transitionMidCallback != null)
            {
                transitionMidCallback ();
                transitionMidCallback = null;
            }

            shockClip.sequence = currentEvent.RailAnimOutSequence;
        }
        else if (shockClip.sequence == currentEvent.RailAnimOutSequence)
        {
            if (transitionOutCallback != null)
            {
                transitionOutCallback();
                transitionOutCallback = null;
            }

            Destroy(shockClip.gameObject);

            trainModule.SetSpeed (afterTransitionSpeed, false, false);
        }
    }

    /// <summary>
    /// Unsubscribes before destroying so the dying clip raises no more sequence events into this
    /// class.
    /// </summary>
    void DestroyPrefab ()
    {
        if (clipController != null)
            clipController.OnRewindPlayingEvent -= OnSequenceDone;
        
        if (character != null)
            Destroy(character);
    }

    void DestroyOldPrefab ()
    {
        if (oldClipController != null)
            oldClipController.OnRewindPlayingEvent -= OnOldSequenceDone;
        
        if (oldCharacter != null)
            Destroy(oldCharacter);
    }

    /// <summary>
    /// State machine on the character's clip: In goes to Action, Action goes to Idle, and Idle
    /// repeats until nextActionTime, then Action. For example, with cooldowns of 2 to 5 and Action
    /// ending at t=10, Action returns at the first Idle end at or after a time between 12 and 15.
    /// When Out ends, the delayed speed is applied, the character is destroyed and the event is
    /// cleared.
    /// </summary>
    void OnSequenceDone (SwfClipController controller)
    {
        if (clip.sequence == currentEvent.ActionSequence)
        {
            clip.sequence = currentEvent.IdleSequence;
            nextActionTime = Time.time + Random.Range (currentEvent.MinCooldownBetweenAction,
                currentEvent.MaxCooldownBetweenAction);
        }
        else if (clip.sequence == currentEvent.IdleSequence)
        {
            clip.sequence = Time.time >= nextActionTime ?
                currentEvent.ActionSequence : currentEvent.IdleSequence;
        }
        else if (clip.sequence == currentEvent.OutSequence)
        {
            if (config.DelayedMove)
                trainModule.SetSpeed (delayedSpeed, false, false);
            
            IsDoingEvent = false;

            DestroyPrefab ();
            OnCurrentEventDone ();
        }
        else if (clip.sequence == currentEvent.InSequence)
            clip.sequence = currentEvent.ActionSequence;
    }

    /// <summary>
    /// Any sequence end other than Out sends the old character to Out. When Out ends, the character
    /// is destroyed, and Unity's object equality then treats oldCharacter as null, which lets
    /// OnColorTagScanned accept a new scan while an event runs.
    /// </summary>
    void OnOldSequenceDone (SwfClipController controller)
    {
        if (oldClip.sequence == oldEvent.OutSequence)
        {
            if (config.DelayedMove)
                trainModule.SetSpeed (delayedSpeed, false, false);
            
            DestroyOldPrefab ();
        }
        else
            oldClip.sequence = oldEvent.OutSequence;
    }
}
