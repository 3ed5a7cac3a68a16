/*
 * Scales a sibling AudioSource's volume by the sound module's percentage modifier for the chosen
 * sound type, and refreshes it whenever the module raises its update event. OnDestroy removes the
 * handler again.
 */
using Core.Interface;
using Modules.Sound;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ApplySoundModuleVolume : MonoBehaviour
{
    [SerializeField] private ESoundType soundType;
    
    private ISoundModule soundModule;
    private AudioSource source;
    private float initialVolume = 1f;
    
    
    public void Start()
    {
        soundModule = GameEngine.Module<ISoundModule>();
        soundModule.OnPlayingSoundUpdated += SoundModuleOnPlayingSoundUpdated;
        
        source = GetComponent<AudioSource>();
        // Captured once as the baseline, so each refresh starts from the authored volume and
        // repeated updates don't compound.
        initialVolume = source.volume;
        UpdateSoundVolume();
    }
    

    private void OnDestroy()
    {
        GameEngine.Module<ISoundModule>().OnPlayingSoundUpdated -= SoundModuleOnPlayingSoundUpdated;
    }
    
    private void SoundModuleOnPlayingSoundUpdated()
    {
        UpdateSoundVolume();
    }

    private void UpdateSoundVolume()
    {
        // A modifier of 100, the module's default, keeps the baseline. A modifier of 50 halves it,
        // and 0 silences and mutes the source.
        float mod = soundModule.GetVolumeModifier(soundType) / 100f;
        source.volume = initialVolume * mod;
        source.mute = source.volume < Mathf.Epsilon;
    }
}
