/*
 * Serializable, Inspector-edited description of one sound, exposed read-only through getters. The
 * sound module keys its lookup by the soundId string and picks one of soundPath's assets at random
 * each time the sound plays.
 */
using System;
using Core.DataTypes;
using Modules.Sound;
using UnityEngine;
using Torrotor.Unity.AssetBundle;

namespace Modules.Sound {
[Serializable]
public struct SoundData
{
    [SerializeField] private string soundId;
    
    [SerializeField] private ESoundType soundType;
        
    [SerializeField] private bool loop;
    
    [SerializeField, Range(0f, 1f)] private float spatialBlend;
    [SerializeField] private float mindist;
    [SerializeField] private float maxdist;
    
    [SerializeField, Range(0f, 1f)] private float volume;
    /// <summary>
    /// The module treats zero or a negative value as no limit on simultaneous instances of this
    /// sound.
    /// </summary>
    [SerializeField] private int maxInstances;
    
    [SerializeField] private int minPitch, maxPitch;
    
    /// <summary>
    /// One entry is drawn at random per play, so the array needs at least one path for the sound to
    /// load.
    /// </summary>
    [SerializeField] private AssetPath[] soundPath;
    
    public string SoundId
    {
        get { return soundId; }
    }

    public ESoundType SoundType
    {
        get { return soundType; }
    }

    public AssetPath[] SoundPath
    {
        get { return soundPath; }
    }

    public float Volume
    {
        get { return volume; }
    }

    public float Mindist
    {
        get { return mindist; }
    }

    public float Maxdist
    {
        get { return maxdist; }
    }

    public int MaxInstances
    {
        get { return maxInstances; }
    }
    
    
    public int MinPitch
    {
        get { return minPitch; }
    }

    public int MaxPitch
    {
        get { return maxPitch; }
    }

    public bool Loop
    {
        get { return loop; }
    }

    public float SpatialBlend
    {
        get { return spatialBlend; }
    }
}
}
