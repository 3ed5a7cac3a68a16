/*
 * Base class for a canvas-backed screen whose lifecycle is driven through IView. Awake takes the
 * required Canvas and, when renderOnMainCamera is set, switches it to camera space on the main
 * camera. A caller runs Init as a coroutine: it stores the view info, waits for the subclass's
 * Initialize_Internal, then sets IsInitialized, after which Update forwards to Update_Internal.
 * Intro, Outro and SkipIntro fire an animator trigger or jump to a state, then wait with
 * WaitForAnimatorState until the target state is reached. OnRevealed and OnHidden bracket the time
 * spent on screen, which is reported through UISettings.ConditionalDebug.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;
using UnityEngine.UI;
using Core.Interface;

namespace Modules.UI
{
    [RequireComponent(typeof(Canvas))]
    public abstract class View : MonoSealer, IView
    {
        #region Members

        protected Canvas canvas;

        public Animator animator;
        public string analyticsScreenTag;

        public bool renderOnMainCamera = true;

        public GameObject visual;
        float initialTime;

        #endregion

        #region Getters / Setters

        public string AnalyticsScreenTag
        {
            get
            {
                // With no tag set, this falls back to the runtime type name of the first View
                // component on this GameObject.
                return String.IsNullOrEmpty(analyticsScreenTag) ? GetComponent<View>().GetType().ToString() : analyticsScreenTag;
            }
            set
            {
                analyticsScreenTag = value;
            }
        }

        public bool IsInitialized { get; set; }

        /// <summary>
        /// Returns the whole GameObject rather than the visual field; EnableVisual toggles only the
        /// visual object.
        /// </summary>
        public GameObject Visual
        {
            get
            {
                return gameObject;
            }
        }

        public void EnableVisual(bool enable)
        {
            // Does nothing when visual is unassigned.
            if (visual != null)
            {
                visual.SetActive(enable);
            }
        } 

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Awake, Start, Update and OnDestroy are sealed, so subclasses hook in through
        /// Initialize_Internal, Update_Internal and OnDestroy_Internal instead.
        /// </summary>
        protected sealed override void Awake()
        { 
            canvas = GetComponent<Canvas>();

            // Allow VFX rendering
            if (renderOnMainCamera)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                // Camera.main is read once, here; if no camera tagged MainCamera exists at Awake,
                // worldCamera stays null.
                canvas.worldCamera = Camera.main;
            }
        }

        protected sealed override void OnDestroy()
        {
            OnDestroy_Internal();
        }

        protected sealed override void Start()
        {
        }

        protected sealed override void Update()
        {
            // Per-frame work is skipped until IsInitialized is true, which Init sets only after
            // Initialize_Internal has completed.
            if (IsInitialized)
            {
                Update_Internal();
            }
        }

        #endregion

        #region IView implementation

        public IEnumerator Init(IViewInfo viewInfo)
        {
            // Stored before Initialize_Internal runs so the subclass can already read ViewInfo
            // during its setup.
            this.viewInfo = viewInfo;

            // When run with StartCoroutine, Unity steps through the nested enumerator to its end
            // before continuing here.
            yield return Initialize_Internal();

            IsInitialized = true;
        }

        public IViewInfo ViewInfo
        {
            get { return viewInfo; }
        }

        protected abstract IEnumerator Initialize_Internal();

        #endregion

        #region Fields

        private IViewInfo viewInfo;

        #endregion

        #region Playblackable Functions

        private void AnalyticEndLogging()
        {
            // Seconds since the last OnRevealed, or since startup if it never ran; for example,
            // revealed at 12.0 and hidden at 15.5 gives 3.5, shown as 00:00:03.5000000.
            float time = Time.realtimeSinceStartup - initialTime;

            TimeSpan timeSpan = TimeSpan.FromSeconds(time);

            UISettings.ConditionalDebug("View::AnalyticEndLogging | Time spent in " + GetType() + " : " + timeSpan +
                      " with Tag: " + analyticsScreenTag);
        }

        private void AnalyticStartLogging()
        {
            initialTime = Time.realtimeSinceStartup;
        }

        public virtual bool Back()
        {
            return false;
        }

        public virtual IEnumerator Intro(string trigger = "Intro")
        {
            // Without an animator, the transition counts as instant and the coroutine ends at
            // once.
            if (animator == null)
                yield break;

            animator.SetTrigger(trigger);

            // Yields one frame at a time while the animator is in transition or not yet in Idle;
            // the null check ends the wait if the animator is destroyed meanwhile.
            foreach (var item in new WaitForAnimatorState(animator, "Idle"))
            {
                if (animator == null)
                    yield break;

                yield return item;
            }
        }

        protected virtual void OnDestroy_Internal() { }

        public virtual void OnHidden()
        {
            AnalyticEndLogging();

            UISettings.ConditionalDebug("View::OnHidden | " + name);
        }

        public virtual void OnLoaded()
        {
            UISettings.ConditionalDebug("View::OnLoaded | " + name);
        }

        public virtual void OnRevealed()
        {
            AnalyticStartLogging();

            UISettings.ConditionalDebug("View::OnRevealed | " + name);
        }

        public virtual IEnumerator Outro(string trigger = "Outro")
        {
            if (animator == null)
                yield break;

            animator.SetTrigger(trigger);

            // Waits for a state named Done, so the controller needs such a state, or this loop
            // lasts until the animator is gone.
            foreach (var item in new WaitForAnimatorState(animator, "Done"))
            {
                if (animator == null)
                    yield break;

                yield return item;
            }
        }

        public virtual IEnumerator SkipIntro(string stateName = "Intro")
        {
            if (animator == null)
                yield break;

            // Plays the state on layer 0 at normalized time 1, its end, so the animator can move
            // straight on toward Idle.
            animator.Play(stateName, 0, 1);

            foreach (var item in new WaitForAnimatorState(animator, "Idle"))
            {
                // Also stops when the animator's object is inactive, since it would not advance
                // toward Idle.
                if (animator == null || !animator.gameObject.activeSelf)
                    yield break;

                yield return item;
            }
        }

        protected virtual void Update_Internal() { }

        #endregion
    }
}
