/*
 * Full-screen transition overlay driven by animation events. Initialize_Internal hides the screen,
 * subscribes to AnimationStepReached and, when given TransitionScreenViewInfo, shows it with an
 * optional loading train. On IntroDone the stored callback runs once, and on OutroDone the screen
 * is hidden.
 */
using System;
using System.Collections;
using Modules.UI;
using UnityEngine;

public class TransitionScreen : View
{
    [SerializeField] private TriggerAnimationEvent animationEvent;
    [SerializeField] private GameObject screen;
    [SerializeField] private GameObject canvasObject;
    [SerializeField] private GameObject train;

    private Action onIntroDoneCallback;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        // Hidden by default; only a TransitionScreenViewInfo makes it visible.
        screen.SetActive(false);
        animationEvent.AnimationStepReached += AnimationStepReached;

        TransitionScreenViewInfo info = ViewInfo as TransitionScreenViewInfo;
        if (info != null)
        {
            onIntroDoneCallback = info.Callback;

            canvasObject.SetActive(true);
            screen.SetActive(true);
            train.SetActive(info.IsLoading);
        }
        
        yield return null;
    }

    protected override void OnDestroy_Internal()
    {
        animationEvent.AnimationStepReached -= AnimationStepReached;
    }

    /// <summary>
    /// Returns true and does nothing, so the back key is swallowed during a transition.
    /// </summary>
    public override bool Back()
    {
        return true;
    }

    /// <summary>
    /// The callback is cleared after IntroDone, so a repeated IntroDone event does not run it
    /// again.
    /// </summary>
    private void AnimationStepReached(object sender, string trigger)
    {
        if (trigger.Equals("IntroDone"))
        {
            if (onIntroDoneCallback != null)
            {
                onIntroDoneCallback();
            }

            onIntroDoneCallback = null;
        }

        if (trigger.Equals("OutroDone"))
        {
            screen.SetActive(false);
        }
    }
}

public class TransitionScreenViewInfo : IViewInfo
{
    private Action callback;
    private bool isLoading;

    /// <summary>
    /// isLoading defaults to true, so the train shows unless false is passed.
    /// </summary>
    public TransitionScreenViewInfo(Action callback, bool isLoading = true)
    {
        this.callback = callback;
        this.isLoading = isLoading;
    }

    public Action Callback
    {
        get { return callback; }
    }

    public bool IsLoading
    {
        get { return isLoading; }
    }
}
