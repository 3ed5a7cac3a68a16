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
        if (currentMusic != null)
        {
            soundModule.StopSoundGroup(currentMusic);
        }

        currentMusic = new SoundId(musicSounds[music]);
        soundModule.PlaySound(currentMusic, new SoundArguments { fadeDuration = 1, fadeOutDuration = 1 });
    }
}
