/*
 * Per-call options for playing a sound. The sound module fills the hidden data field itself before
 * the sound is initialized.
 */
using System;
using Torrotor.Unity.AssetBundle;
using Modules.Sound;
using UnityEngine;

namespace Modules.Sound {
[Serializable]
public class SoundArguments
{
    public float delayBeforeActivation = 0f;

    public float duration = -1;
    public float fadeDuration = -1;
    public float fadeOutDuration = -1;
    public float pitch = 1f;
    public Vector3 positionOffset = Vector3.zero;
    
    [HideInInspector]
    public SoundData data;
}
}
