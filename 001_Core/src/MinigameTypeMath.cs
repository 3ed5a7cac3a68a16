/*
 * Moves the train forward or backward by the number of track lengths chosen with SetCurrentAmount,
 * counting tacho wheel ticks and playing a numbered sound after each length. The Move coroutine
 * holds IsDoingEvent and InputLocked until it finishes, and OnStopClicked releases both early.
 * While a move runs, Update stops it if the wheel count does not change over half a second.
 */
using UnityEngine;
using System.Collections;
using Core.Interface;

public class MinigameTypeMath : BaseMinigame
{
    MinigameMathConfig config;
    int currentlySelectedAmount;
    Coroutine moveCoroutine;
    /// <summary>
    /// Target of the previous length, kept between moves so that consecutive lengths chain from it
    /// instead of from wherever the count stopped.
    /// </summary>
    int lastTargetWheelCount = 0;
    /// <summary>
    /// Wheel count at the last stall check.
    /// </summary>
    int lastTargetWheelCountUpdate = 0;
    private float timer = 0;

    /// <summary>
    /// Stall check every 0.5 s during a move. For example, if the count is 40 at one check and
    /// still 40 at the next, the move is stopped.
    /// </summary>
    private void Update()
    {
        if (moveCoroutine == null) { return; }

        timer += Time.deltaTime;
        if (timer >= 0.5f)
        {
            timer = 0;
            if (trainModule.ToyTrainTachoWheelCount == lastTargetWheelCountUpdate)
            {
                OnStopClicked();
            }
            lastTargetWheelCountUpdate = trainModule.ToyTrainTachoWheelCount;
        }
    }

    public override void InitGame()
    {
        base.InitGame();

        config = (MinigameMathConfig)minigameModule.CurrentConfig;
    }

    public override void ExitGame()
    {
        base.ExitGame();

        OnStopClicked();
    }

    public override void OnMoveForwardClicked()
    {
        if (IsDoingEvent || moveCoroutine != null)
            return;
        
        // Direction is written on the shared MoveEvent config and read back by PlaySound to pick
        // the sound index.
        config.MoveEvent.SetDirection = MinigameEventMove.Direction.Forward;
        config.MoveEvent.IsMath = true;
        moveCoroutine = StartCoroutine (Move (currentlySelectedAmount));
    }

    public override void OnMoveBackwardClicked()
    {
        if (IsDoingEvent || moveCoroutine != null)
            return;

        config.MoveEvent.SetDirection = MinigameEventMove.Direction.Backward;
        config.MoveEvent.IsMath = true;
        moveCoroutine = StartCoroutine (Move (currentlySelectedAmount));
    }

    /// <summary>
    /// Also reached from ExitGame and from the stall check; each call stops the train, unlocks
    /// input and raises OnEventStoppedCallback.
    /// </summary>
    public override void OnStopClicked()
    {
        base.OnStopClicked();

        if (moveCoroutine != null)
        {
            StopCoroutine (moveCoroutine);
        }
        trainModule.SetSpeed (0, false, false);
        IsDoingEvent = false;
        InputLocked = false;
        moveCoroutine = null;

        OnEventStoppedCallback ();
    }

    public void SetCurrentAmount (int amount)
    {
        currentlySelectedAmount = amount;
    }

    IEnumerator Move (int moveAmount)
    {
        timer = 0;
        lastTargetWheelCountUpdate = trainModule.ToyTrainTachoWheelCount;
        IsDoingEvent = true;
        InputLocked = true;
        trainModule.SetSpeed (config.MoveEvent.Speed, false, false);

        // A zero amount gives a short forward-then-back jolt and sound 0, and the loop below is
        // skipped.
        if (moveAmount == 0)
        {
            trainModule.SetSpeed(1, false, false);
            yield return new WaitForSeconds(0.1f);
            trainModule.SetSpeed(-1, false, false);
            yield return new WaitForSeconds(0.1f);
            trainModule.SetSpeed(0, false, false);
            PlaySound(0);
        }
            
        while (moveAmount > 0)
        {
            int targetWheelCountForNextAudio = 0;

            // When the count is within 3 ticks of the previous target, the next target builds on
            // that target. For example, with a target of 120, a count of 118 and
            // WheelCountPerTrack 30, the next target is 150; with a count of 200 it is 230.
            if (lastTargetWheelCount != 0 && System.Math.Abs(lastTargetWheelCount - trainModule.ToyTrainTachoWheelCount) <= 3)
            {
                targetWheelCountForNextAudio = lastTargetWheelCount + config.MoveEvent.WheelCountPerTrack;
            }
            else
            {
                targetWheelCountForNextAudio = trainModule.ToyTrainTachoWheelCount + config.MoveEvent.WheelCountPerTrack;
            }

            lastTargetWheelCount = targetWheelCountForNextAudio;

            yield return StartCoroutine (trainModule.WaitUntilTargetCount (config.MoveEvent, targetWheelCountForNextAudio));

            PlaySound (moveAmount);
            moveAmount--;
        }

        trainModule.SetSpeed (0, false, false);
        IsDoingEvent = false;
        InputLocked = false;
        moveCoroutine = null;
    }

    /// <summary>
    /// Forward moves count up: with 3 selected, moveAmount 3, 2, 1 gives indices 1, 2, 3. Backward
    /// moves use the remaining amount, 3, 2, 1. A zero amount uses index 0.
    /// </summary>
    void PlaySound (int moveAmount)
    {
        ISoundModule soundModule = GameEngine.Module<ISoundModule>();
        int index = 0;
        if (moveAmount == 0)
            index = 0;
        else if (config.MoveEvent.SetDirection == MinigameEventMove.Direction.Forward)
            index = (currentlySelectedAmount == 0 ? config.DivisionAmount - 1 : currentlySelectedAmount) - moveAmount + 1;
        else if (config.MoveEvent.SetDirection == MinigameEventMove.Direction.Backward)
            index = moveAmount;
			
        soundModule.PlaySound(config.MoveSound(index));
    }
}
