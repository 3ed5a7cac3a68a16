using System.Collections.Generic;
using Core.DataTypes;
using Core.Interface;
using Modules.Sound;
using UnityEngine;

/// <summary>
/// Holds the game-wide config and plays the background music, one track at a time.
/// </summary>
public class GameModule : BaseModule, IGameModule
{
    // Each track's sound id. The menu's music is the home screen's, so going home never plays it twice.
    private static readonly Dictionary<EMusic, string> musicSounds = new Dictionary<EMusic, string>
    {
        { EMusic.GameMusic, "Music" }
    };

    private GameModuleConfig config;
    private SoundId currentMusic;

    public GameModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    public GameModuleConfig Config => config;

    public bool AllowPlayWithoutToy => config.AllowPlayWithoutToy;

    protected override void Initialize_Internal()
    {
        config = Resources.Load(moduleConfigPath) as GameModuleConfig;
    }

    public void PlayMusic(EMusic music)
    {
        ISoundModule soundModule = GameEngine.Module<ISoundModule>();
        SoundId nextMusic = new SoundId(musicSounds[music]);
        // Another track is stopped; the same track, still playing, is kept, as it allows one instance.
        if (currentMusic != null && currentMusic != nextMusic)
        {
            soundModule.StopSoundGroup(currentMusic);
        }

        currentMusic = nextMusic;
        soundModule.PlaySound(currentMusic, new SoundArguments { fadeDuration = 1, fadeOutDuration = 1 });
    }
}
