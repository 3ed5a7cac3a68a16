/*
 * Carries per-play options for a visual effect: placement offsets, scale, delay, duration and
 * flags, plus an optional color and texture override. The public fields are serialized. Color and
 * texture are private and can be set only through properties whose setters also raise a matching
 * Use flag. Clone copies every field and replays those setters only when the flags are set, so the
 * copy keeps the same Use state.
 */
using System;

using UnityEngine;


namespace Modules.Vfx
{
    [Serializable]
    public class VfxArguments
    {
        public Vector3 positionOffset = Vector3.zero;
        public Vector3 scale = Vector3.one;
        public Vector3 rotationOffset = Vector3.zero;
        public float delayBeforeActivation = 0;
        public float duration = -1;
        public bool playOnce;
        public bool setParentNull;

        /// <summary>
        /// Being private without SerializeField, these four fields are not serialized by Unity;
        /// they change only through the Color and OverrideTexture setters.
        /// </summary>
        bool useColor = false;
        Color color;
        Texture overrideTexture;
        bool useOverrideTexture = false;

        #region Gettters/Setters

        public Color Color
        {
            get { return color; }
            // Any assignment, even of the default color, turns useColor on, and nothing here turns
            // it off.
            set
            {
                useColor = true;
                color = value;
            }
        }

        public bool UseColor
        {
            get { return useColor; }
        }

        public Texture OverrideTexture
        {
            get
            {
                return overrideTexture;
            }
            // Assigning null still sets useOverrideTexture to true.
            set
            {
                overrideTexture = value;
                useOverrideTexture = true;
            }
        }

        public bool UseOverrideTexture
        {
            get
            {
                return useOverrideTexture;
            }
        }

        #endregion

        public override string ToString()
        {
            // Leaves out color and texture, so arguments that differ only there print the same
            // text.
            return
                "positionOffset : " + positionOffset +
                "\nscale : " + scale +
                "\nrotationOffset : " + rotationOffset +
                "\ndelayBeforeActivation : " + delayBeforeActivation +
                "\nduration : " + duration +
                "\nplayOnce : " + playOnce +
                "\nsetParentNull : " + setParentNull +
                "\n";
        }

        public VfxArguments Clone()
        {
            VfxArguments newArguments = new VfxArguments
            {
                delayBeforeActivation = this.delayBeforeActivation,
                duration = this.duration,
                playOnce = this.playOnce,
                positionOffset = this.positionOffset,
                rotationOffset = this.rotationOffset,
                scale = this.scale,
                setParentNull = this.setParentNull
            };
            // Copying through the setters carries the Use flags across; when a flag is false, the
            // copy keeps its default value and a false flag. The texture object is shared, not
            // duplicated.
            if (useColor)
            {
                newArguments.Color = this.color;
            }
            if(useOverrideTexture)
            {
                newArguments.OverrideTexture = this.overrideTexture;
            }
            return newArguments;
        }
    }
}
