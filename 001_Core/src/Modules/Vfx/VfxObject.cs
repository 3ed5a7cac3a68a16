/*
 * Wraps one effect instance, held as the wrapper's first child, for VfxModule. Init reads the
 * child and the spawn arguments, places and scales the wrapper, and can recolor or retexture the
 * particles. It leaves the child inactive until Play shows it and, for a positive duration,
 * schedules Dispose. Dispose detaches the wrapper and waits for Init if needed, then for live
 * particles unless the call is instant. It then reports to the module, returns the child to the
 * pool when poolId is set, raises OnVfxDone and destroys the wrapper. OnDestroy raises the same
 * callbacks if the wrapper is destroyed before that completes.
 */
using System;
using System.Collections;
using Core.DataTypes;
using Modules.Pool;
using Modules;
using System.Linq;
using UnityEngine;
using Core.Interface;

namespace Modules.Vfx
{
    public class VfxObject : PooledObject
    {
        #region Asserts

        private const string AssertVfxInit = "Vfx {0}, is not init";

        #endregion

        #region Attributes

        public delegate void OnVfxDoneEvent();

        public event OnVfxDoneEvent OnVfxDone;

        private GenericId    vfxId;
        private VfxArguments vfxArgs;
        private Action<VfxObject> onDisposeCallback; 
        private bool isInit;

        private Transform            vfxChild;
        private ParticleSystem[]     particles;

        private Coroutine waitRoutine;

        private Action<VfxObject> parentToContainer;
        private bool IsDisposed;
        private bool IsDisposeCompleted;
        private string originalChildName;

        /// <summary>
        /// Built on the first access after Init and then cached, so particle systems added to the
        /// child later are not seen; the property returns null before Init.
        /// </summary>
        public ParticleSystem[] Particles
        {
            get
            {
                if (vfxChild == null)
                    return null;

                return particles = particles ?? vfxChild.GetComponentsInChildren<ParticleSystem>();
            }
        }

        public GenericId VfxId
        {
            get { return vfxId; }
        }

        public VfxArguments VfxArgs
        {
            get { return vfxArgs; }
        }

        #endregion

        #region Pool System Virtual Methods

        public virtual void Init(VfxArguments args, GenericId id, Action<VfxObject> onDispose, Action<VfxObject> parentToContainer)
        {
            this.parentToContainer = parentToContainer;
            onDisposeCallback = onDispose;
            vfxArgs   = args;
            vfxId     = id;

            Transform      tr = transform;
            // GetChild(0) throws if the wrapper has no child, so the effect must be parented under
            // it before Init.
            vfxChild          = gameObject.transform.GetChild(0);

            originalChildName = vfxChild.name;
            // DestroyVfx restores the child's name before the child goes back to the pool.
            vfxChild.name = "VfxSubChild";

            // With a parent the offset is local; otherwise it is a world position.
            if (tr.parent != null)
                tr.localPosition = args.positionOffset;
            else tr.position     = args.positionOffset;
            
            tr.localScale        = args.scale;
            tr.localRotation     = Quaternion.identity;
            // The local rotation is reset, then rotationOffset is added in world Euler angles.
            tr.eulerAngles      += args.rotationOffset;

            if (args.setParentNull)
                parentToContainer(this);

            // playOnce replaces duration with the longest main duration among the particle
            // systems. For example, systems of 1.5 s and 3 s give 3, so TimedPlay disposes the
            // effect after 3 s.
            if (vfxArgs.playOnce)
                GetDurationFromParticleSystem();

            if (vfxArgs.UseColor)
                SetParticleSystemColor();

            if (vfxArgs.UseOverrideTexture)
                SetParticlesSystemOverrideTexture();

            vfxChild.localPosition = Vector3.zero;
            vfxChild.localRotation = Quaternion.Euler(Vector3.zero);

            vfxChild.gameObject.SetActive(false);
            isInit             = true;

        }

        private void SetParticlesSystemOverrideTexture()
        {
            for (int i = 0; i < Particles.Length; i++)
                Particles[i].GetComponent<Renderer>().material.mainTexture = vfxArgs.OverrideTexture;
        }

        private void SetParticleSystemColor()
        {
            foreach (var particle in Particles)
            {
                ParticleSystem.MainModule main = particle.main;
                main.startColor = vfxArgs.Color;
                
                var pr = particle.GetComponent<ParticleSystemRenderer>();
                pr.material.color = vfxArgs.Color;
                pr.material.SetColor("_Albedo", vfxArgs.Color);
                pr.material.SetColor("_TintColor", vfxArgs.Color);
            }
        }

        private void GetDurationFromParticleSystem()
        {
            float durationMax = 0;
            foreach (var particle in Particles)
            {
                if (particle.main.duration > durationMax)
                    durationMax = particle.main.duration;
            }
            vfxArgs.duration = durationMax;
        }

        public void ToggleParticle(bool isEnabled)
        {
            // Does nothing before Init, when the particle list is not yet known.
            if (isInit == false)
                return;

            foreach (var particle in Particles)
            {
                if (isEnabled)
                    particle.Play();
                else particle.Stop();
            }
        }

        public void Play()
        {
            vfxChild.gameObject.SetActive(true);

            // A coroutine cannot start on an inactive object, so an inactive wrapper is shown but
            // not timed. With a duration of 0 the effect also lasts until Dispose is called.
            if (gameObject.activeInHierarchy == false)
                return;

            if (vfxArgs.duration > 0)
                StartCoroutine("TimedPlay");
        }

        private IEnumerator TimedPlay()
        {
            if (vfxArgs.duration > 0)
            {
                yield return new WaitForSeconds(vfxArgs.duration);

                Dispose(false);
            }
        }

        public virtual void Dispose(bool isInstant = false)
        {
            // Later calls are ignored, so TimedPlay and an explicit Dispose cannot run the
            // teardown twice.
            if (IsDisposed)
                return;

            IsDisposed = true;

            if (parentToContainer != null) {
                parentToContainer(this);
            } else {
                transform.SetParent(null);
            }

            GameEngine.CoroutineRunner(Dispose_internal(isInstant));
        }

        private IEnumerator Dispose_internal(bool isInstant)
        {
            StopCoroutine("TimedPlay");

            if (isInit == false)
            {
                // A wrapper disposed before its asset arrived waits for Init and is then destroyed
                // without fading.
                while (isInit == false)
                    yield return null;
            }
            else if (isInstant == false)
            {
                // A non-instant disposal stops emission and waits until every particle has died
                // out.
                StopAllParticlesEmission();

                while (ParticleExist())
                    yield return null;
            }

            // A wrapper destroyed meanwhile, e.g. with its parent, has already been counted off by
            // OnDestroy.
            if (this != null)
                DestroyVfx();
        }

        private void DestroyVfx()
        {
            vfxArgs = null;
            onDisposeCallback(this);

            
            // Only a pooled child goes back to the pool, deactivated and with its name restored;
            // otherwise it is destroyed along with the wrapper.
            if (poolId != null && poolId != GenericId.Invalid)
            {
                vfxChild.gameObject.SetActive(false);
                vfxChild.name = originalChildName;
                GameEngine.Module<IPoolModule>().Pool(poolId, vfxChild.gameObject);
            }

            OnVfxDoneRoutine();
            // Marks completion so that OnDestroy, which runs once Destroy takes effect, does not
            // raise the callbacks again.
            IsDisposeCompleted = true;
            Destroy(gameObject);
        }

        private bool ParticleExist()
        {
            // A null Particles counts as no live particles, so the wait loop ends.
            return Particles != null && Particles.Any(t => t.IsAlive());
        }

        private void StopAllParticlesEmission()
        {
            if (Particles == null)
                return;

            for (int i = 0; i < Particles.Length; i++)
                Particles[i].Stop(true);
        }

        private void OnVfxDoneRoutine()
        {
            if (OnVfxDone != null)
            {
                OnVfxDone();
                // Subscribers are cleared after firing, so OnVfxDone fires at most once.
                OnVfxDone = null;
            }
        }

        public void ClearOnVfxDoneDelegate()
        {
            OnVfxDone = null;
        }

        private void OnDestroy()
        {
            if (isInit)
            {
                StopCoroutine("Dispose_internal");
                StopCoroutine("TimedPlay");
                StopCoroutine("WaitForEmissionStopped");
                // If the wrapper was destroyed before disposal finished, for example along with a
                // parent, the callbacks are raised here so the module's counts stay in step.
                if (!IsDisposeCompleted)
                {
                    OnVfxDoneRoutine();
                    onDisposeCallback(this);
                }
            }
        }

        #endregion
    }
}
