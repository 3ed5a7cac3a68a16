/*
 * ScriptableObject types for sound setup: a database holding banks of sound entries, each bank
 * with its own id, and a config holding one asset path. The sound module flattens these banks into
 * lookup tables keyed by bank id and sound id.
 */
using System;
using System.Collections.Generic;
using Torrotor.Unity.AssetBundle;
using Core.DataTypes;
using Core.Interface;
using Modules.Sound;
using UnityEngine;

namespace Modules.Sound
{
public sealed class SoundDatabase : ScriptableObject
{
    [SerializeField] private List<SoundBank> soundBanks;

    public List<SoundBank> SoundBanks
    {
        get { return soundBanks; }
    }
}

[Serializable]
public sealed class SoundBank : ISerializationCallbackReceiver
{
    // Readable copy of the bank id, refreshed before serialization
    [SerializeField, HideInInspector] private string debugId;
    /// <summary>
    /// Used as a dictionary key when the sound module starts, so two banks with equal ids make that
    /// setup throw.
    /// </summary>
    [SerializeField] private SoundBankId bankId;

    [SerializeField] private List<SoundData> sounddatas = new List<SoundData>();

    public List<SoundData> Sounddatas
    {
        get { return sounddatas; }
    }

    public SoundBankId BankId
    {
        get { return bankId; }
    }

    #region ISerializationCallbackReceiver

    public void OnBeforeSerialize()
    {
        // Runs before each save, so the hidden string always matches the id as last serialized.
        debugId = bankId.ToString();
    }

    public void OnAfterDeserialize()
    {
    }

    #endregion
}

public sealed class SoundModuleConfig : ScriptableObject
{
    [SerializeField] private AssetPath soundDatabase;

    public AssetPath SoundDatabase
    {
        get { return soundDatabase; }
    }
}
}
