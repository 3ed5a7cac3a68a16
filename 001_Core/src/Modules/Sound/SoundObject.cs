/*
 * Plays one pooled audio clip on its own GameObject and then tears itself down. Init stores the
 * arguments and asset request, places the object and adds a configured AudioSource. Play then runs
 * a coroutine chain that waits out the delay, may start a fade-in, and schedules Dispose by timer
 * or by clip end. Dispose acts once: it hands the object to its container, then finishes on
 * GameEngine.CoroutineRunner with an optional fade-out, the completion callback and DestroySound,
 * which releases the asset and destroys the GameObject. The isInit flag ties these steps together:
 * Init sets it last, disposal waits for it, and DestroySound clears it so fades and OnDestroy stop
 * touching released state.
 */
using System;
using Torrotor.Unity.AssetBundle;
using Core.DataTypes;
using Core.Interface;
using Modules.Pool;
using UnityEngine;

namespace Modules.Sound
{
    public class SoundObject : PooledObject
    {
        private const string AssertSoundInit = "Sound {0}, is not init";

        private SoundId soundId;
        private SoundArguments soundArgs;
        /// <summary>
        /// Multiplier that UpdateSoundVolume applies, where 1 is full volume; FadeSound moves it
        /// between 0 and 1.
        /// </summary>
        private float fadeVolumeModifier = 1;
        private Action<SoundObject> onDisposeCallback;
        private bool isInit = false;
        private Coroutine waitRoutine;
        private Action<SoundObject> parentToContainer;
        /// <summary>
        /// Makes Dispose act once; later calls, including one from a running timer, return at once.
        /// </summary>
        private bool IsDisposed = false;
        private IAssetRequest<AudioClip> assetRequest;
        private AudioSource source;
        private Action onSoundComplete;
        /// <summary>
        /// Set only when an application pause stopped a sound that was playing, so a sound already
        /// paused through Pause stays paused when the application resumes.
        /// </summary>
        private bool wasPauseOnAppPaused;
        private float pauseSeekTime;

        public SoundId SoundId
        {
            get { return soundId; }
        }

        public Action OnSoundComplete
        {
            set { onSoundComplete = value; }
        }

        public SoundArguments SoundArgs
        {
            get { return soundArgs; }
        }

        /// <summary>
        /// Length in seconds of the assigned clip, or -1 when there is no source or clip yet, for
        /// example before Init.
        /// </summary>
        public float ClipDuration
        {
            get
            {
                if (source != null && source.clip != null)
                {
                    return source.clip.length;
                }

                return -1;
            }
        }

        public bool Mute
        {
            get
            {
                if (source != null)
                {
                    return source.mute;
                }

                return false;
            }
            set
            {
                if (source != null)
                {
                    source.mute = value;
                }
            }
        }

        /// <summary>
        /// Without an AudioSource the getter reports the default pitch of 1 and the setter does
        /// nothing.
        /// </summary>
        public float Pitch
        {
            get
            {
                if (source != null)
                {
                    return source.pitch;
                }

                return 1;
            }
            set
            {
                if (source != null)
                {
                    source.pitch = value;
                }
            }
        }

        public void Pause(bool pause)
        {
            if (pause)
                source.Pause();
            else
                source.UnPause();
        }

        public bool IsInit
        {
            get { return isInit; }
        }

        /// <summary>
        /// Must run before Play, because it sets everything Play_internal reads; isInit is set
        /// last, which releases a Dispose_internal that was waiting on an object not yet
        /// initialised.
        /// </summary>
        public virtual void Init(SoundArguments args, SoundId id, Action<SoundObject> onDispose,
            Action<SoundObject> parentToContainer, IAssetRequest<AudioClip> request)
        {
            assetRequest = request;
            this.parentToContainer = parentToContainer;
            onDisposeCallback = onDispose;
            soundArgs = args;
            soundId = id;

            UpdateSoundSpatialPosition();
            SetupAudioSource();

            isInit = true;
        }

        /// <summary>
        /// positionOffset is used as a local offset when the object has a parent and as a world
        /// position otherwise.
        /// </summary>
        private void UpdateSoundSpatialPosition()
        {
            if (transform == null)
            {
                return;
            }

            Transform t = transform;
            if (t.parent != null)
            {
                t.localPosition = soundArgs.positionOffset;
            }
            else
            {
                t.position = soundArgs.positionOffset;
            }
        }

        private void SetupAudioSource()
        {
            SoundData data = soundArgs.data;
            // Each call adds another AudioSource component, and source refers to the newest one.
            source = gameObject.AddComponent<AudioSource>();
            source.loop = data.Loop;
            source.spatialBlend = data.SpatialBlend;
            source.clip = assetRequest.Asset;
            // Distance settings apply only to a partly or fully 3D sound, giving a linear fall-off
            // from Mindist to Maxdist.
            if (source.spatialBlend > 0)
            {
                source.minDistance = data.Mindist;
                source.maxDistance = data.Maxdist;
                source.rolloffMode = AudioRolloffMode.Linear;
            }
        }

        public void Play()
        {
            gameObject.SetActive(true);

            // SetActive(true) cannot make the object active if a parent is inactive, and Unity
            // cannot start a coroutine on an inactive object, so in that case nothing plays.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            StartCoroutine("Play_internal");
        }

        private System.Collections.IEnumerator Play_internal()
        {
            // wait the set delay, if there is any
            if (soundArgs.delayBeforeActivation > 0)
            {
                // The wait is in real time, so Time.timeScale does not change the delay.
                yield return new WaitForSecondsRealtime(soundArgs.delayBeforeActivation);
            }

            source.pitch = soundArgs.pitch;
            UpdateSoundVolume();
            if (soundArgs.fadeDuration > 0)
            {
                // The fade-in runs alongside playback and is started by name so that
                // Dispose_internal and OnDestroy can stop it with StopCoroutine("FadeSound").
                StartCoroutine("FadeSound", 1);
            }

            source.Play();
            // A positive duration ends the sound by timer even if the clip is longer or loops;
            // otherwise a one-shot clip is disposed once it stops playing, and a looping clip with
            // no duration plays until Dispose is called from outside.
            if (soundArgs.duration > 0)
            {
                StartCoroutine("TimedPlay");
            }
            else if (!source.loop)
            {
                StartCoroutine("WaitForSoundEnd");
            }
        }

        public void UpdateSoundVolume()
        {
            // The module returns a percentage, hence the division by 100: a data volume of 0.8, a
            // modifier of 50 and a fade of 1 give 0.8 * 1 * 0.5 = 0.4.
            float typeMod = GameEngine.Module<ISoundModule>().GetVolumeModifier(soundArgs.data.SoundType) / 100f;

            source.volume = soundArgs.data.Volume * fadeVolumeModifier * typeMod;
        }


        private System.Collections.IEnumerator TimedPlay()
        {
            if (soundArgs.duration > 0)
            {
                yield return new WaitForSecondsRealtime(soundArgs.duration);
                Dispose();
            }
        }

        private System.Collections.IEnumerator WaitForSoundEnd()
        {
            while (source.isPlaying)
            {
                yield return null;
            }

            Dispose();
        }

        /// <summary>
        /// Replaces the fade-out length stored in the arguments, then disposes; the sound fades
        /// over that time unless it is 0 or less.
        /// </summary>
        public void FadeOut(float fadeOutTime)
        {
            soundArgs.fadeOutDuration = fadeOutTime;
            Dispose();
        }

        public virtual void Dispose(bool isInstant = false)
        {
            if (IsDisposed)
                return;

            IsDisposed = true;

            // The container callback decides where the object goes; without one, the object is
            // detached from any parent.
            if (parentToContainer != null)
                parentToContainer(this);
            else
                transform.SetParent(null);

            if (GameEngine.CoroutineRunner != null)
            {
                // This runs on the external runner rather than on this component, so the
                // StopCoroutine calls inside it, which act on this component's named coroutines,
                // do not stop the disposal itself.
                GameEngine.CoroutineRunner(Dispose_internal(isInstant));
            }
        }

        private System.Collections.IEnumerator Dispose_internal(bool isInstant)
        {
            // Stops the timer so it cannot call Dispose again while the fade-out is running, and a
            // fade-in so it cannot raise the volume against the fade-out.
            StopCoroutine("TimedPlay");
            StopCoroutine("FadeSound");

            // wait init for destroyed object
            if (!isInit)
                while (!isInit)
                    yield return null;
            else // fade out sound
            {
                // The fade-out runs nested inside this coroutine rather than as a named coroutine,
                // so the StopCoroutine("FadeSound") above does not cancel it; isInstant, or a
                // fade-out length of 0, skips straight to completion.
                if (!isInstant && soundArgs.fadeOutDuration > 0f)
                    yield return FadeSound(-1);
            }

            // send on completee event
            if (onSoundComplete != null)
                onSoundComplete();

            // destroy this object
            DestroySound();
        }

        /// <summary>
        /// Counts a timer down from the duration so that timer/duration goes from 1 to 0, and Lerp
        /// from 0 to 1 returns that ratio unchanged; a fade-out uses it as is and a fade-in uses 1
        /// minus it, so with a 2 s fade the ratio after 0.5 s is 0.75, giving 0.25 when fading in
        /// and 0.75 when fading out.
        /// </summary>
        private System.Collections.IEnumerator FadeSound(int direction)
        {
            float fadingDuration = direction == 1 ? soundArgs.fadeDuration : soundArgs.fadeOutDuration;
            if (fadingDuration <= 0f)
                yield break;

            float timer = fadingDuration;
            while (timer > 0f)
            {
                fadeVolumeModifier = Mathf.Lerp(0f, 1f, timer / fadingDuration);
                fadeVolumeModifier = direction < 0 ? fadeVolumeModifier : 1 - fadeVolumeModifier;
                UpdateSoundVolume();

                yield return null;
                // A sound destroyed meanwhile has released its arguments; the fade ends with it.
                if (!isInit)
                    yield break;
                // Unscaled time keeps the fade at the same pace when Time.timeScale changes or is
                // 0.
                timer -= Time.unscaledDeltaTime;
            }

            // Snaps to the exact end value, because the loop stops before the ratio reaches 0.
            fadeVolumeModifier = direction > 0 ? 1 : 0;
            UpdateSoundVolume();
        }

        private void DestroySound()
        {
            // This guard makes the release happen once, whether it is reached from
            // Dispose_internal or from OnDestroy.
            if (!isInit)
                return;

            // release asset
            soundArgs = null;
            onDisposeCallback(this);
            assetRequest.Unload();
            // Cleared before Destroy, so the OnDestroy that follows finds isInit false and does
            // not release again, and any running fade ends on its next frame.
            isInit = false;

            // destroy gameobject
            GameObject.Destroy(gameObject);
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause == true)
            {
                if (source != null && source.isPlaying)
                {
                    source.Pause();
                    // The playback position is recorded here and written back on resume, after
                    // Play restarts the source if UnPause did not.
                    pauseSeekTime = source.time;
                    wasPauseOnAppPaused = true;
                }
            }
            else
            {
                if (source != null && wasPauseOnAppPaused == true)
                {
                    source.UnPause();
                    wasPauseOnAppPaused = false;
                    if (!source.isPlaying)
                    {
                        source.Play();
                    }

                    source.time = pauseSeekTime;
                }
            }
        }

        private void OnDestroy()
        {
            // Handles destruction from outside before disposal finished: named coroutines are
            // stopped and resources released, but onSoundComplete is not called.
            if (isInit)
            {
                StopCoroutine("TimedPlay");
                StopCoroutine("FadeSound");
                StopCoroutine("WaitForSoundEnd");
                DestroySound();
            }
        }
    }
}
