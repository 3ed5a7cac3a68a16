/*
 * Plays sounds described by a ScriptableObject database, counts live instances per sound and keeps
 * per-type volume percentages. Initialization loads the database from Resources and flattens its
 * banks into lookups by bank id and sound id. Every PlaySound overload ends in the Transform
 * variant. It checks the instance cap, reserves a slot and adds a SoundObject to a new GameObject,
 * then starts a coroutine that loads a random clip and initializes and plays it. SoundObjects
 * report back through the RemoveSound and ParentToContainer callbacks. Preloaded banks keep their
 * clip requests until UnloadSoundBank unloads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torrotor.Unity.AssetBundle;
using Core.DataTypes;
using Core.Interface;
using UnityEngine;

namespace Modules.Sound {

using Random = UnityEngine.Random;

internal sealed class SoundModule : BaseModule, ISoundModule
{
    private const string AssertDatabaseExist =
        "SoundModule.SoundExist: soundDatabase not loaded.";
    
    private const string AssertSoundExist =
        "SoundModule.SoundExist: soundDatabase does not contain id {0} (parent = {1})";
    
    private const string AssertBankExist =
        "SoundModule.PreloadSoundBank: bank database does not contain id {0}";
    private const string AssertBankAlreadypreloaded =
        "SoundModule.PreloadSoundBank: bank is already pre-loaded {0}";
    private const string AssertBankNotpreloaded =
        "SoundModule.UnloadSoundBank: bank is not pre-loaded {0}";

    private const string AssertTransformIsNull =
        "SoundModule.SpawnSound: parent transform cannot be null \nSound = {0}";

    private const string AssertChildExist =
        "SoundModule.SpawnSound: Could not find child {0}\nParent = {1}\nSound = {2}";

    private const string AssertSoundNull =
        "SoundModule.InstantiateNewSound: trying to instantiate a null sound.\nSound = {0}\nLoadingComplete = {1}";

    /// <summary>
    /// The Resources asset at moduleConfigPath is cast straight to a SoundDatabase, so the module's
    /// config path must point at the database asset.
    /// </summary>
    private SoundDatabase config;

    /// <summary>
    /// Flat lookup from sound id to its entry across all banks, built by ComputeDatabases.
    /// </summary>
    private Dictionary<SoundId, SoundData> soundDatabase;
    private Dictionary<SoundBankId, SoundBank> bankDatabase;

    /// <summary>
    /// Requests kept per preloaded bank so UnloadSoundBank can call Unload on each one.
    /// </summary>
    private Dictionary<SoundBankId, IAssetRequest<AudioClip>[]> preloadedDatabanks =
        new Dictionary<SoundBankId, IAssetRequest<AudioClip>[]>();

    /// <summary>
    /// The count is raised in PlaySound before the clip loads, but the object joins the list only
    /// after loading. While clips load, the count can exceed the list length.
    /// </summary>
    private Dictionary<SoundId, SoundGroupEntry> soundGroups = new Dictionary<SoundId, SoundGroupEntry>();

    /// <summary>
    /// Percentages per sound type. A type never set reads as 100.
    /// </summary>
    private Dictionary<ESoundType, int> volumeModifiers = new Dictionary<ESoundType, int>();
    
    private Transform container;

    /// <summary>
    /// Starting with an empty handler lets the event be raised even when nothing has subscribed.
    /// </summary>
    public event Action OnPlayingSoundUpdated = () => { };

    public class SoundGroupEntry
    {
        public int soundCount;
        public List<SoundObject> soundObjects = new List<SoundObject>();
    }

    public SoundModule(string moduleConfigPath) : base(moduleConfigPath)
    {
    }

    protected override void Initialize_Internal()
    {
        // Base state setup
        container = new GameObject("SoundAssetContainer").transform;
        // Sounds given no parent live under this container, which DontDestroyOnLoad keeps across
        // scene loads.
        UnityEngine.Object.DontDestroyOnLoad(container);

        config = Resources.Load(moduleConfigPath) as SoundDatabase;
        ComputeDatabases();
    }

    /// <summary>
    /// ToDictionary throws on a repeated bank id, and on a sound id repeated within one bank.
    /// </summary>
    private void ComputeDatabases()
    {
        // Set up the dictionary of soundbanks, where the key is their bankID for easy access
        bankDatabase = config.SoundBanks.ToDictionary(a => a.BankId, a => a);

        // Set up the soundDatabase, where the key is the soundID
        // This is the 'lookup table' for the sounds
        soundDatabase = new Dictionary<SoundId, SoundData>();

        foreach (KeyValuePair<SoundBankId, SoundBank> soundbank in bankDatabase)
        {
            Dictionary<SoundId, SoundData> temp = soundbank.Value.Sounddatas.ToDictionary(a => new SoundId(a.SoundId), a => a);
            // Each pass rebuilds the whole accumulated dictionary, so a sound id that appears in
            // two different banks also throws here.
            soundDatabase = soundDatabase.Concat(temp).ToDictionary(x => x.Key, x => x.Value);
        }
    }

    public int GetVolumeModifier(ESoundType type)
    {
        // Example: after SetVolumeModifier(t, 40) this returns 40 for t and 100 for any type never
        // set.
        return volumeModifiers.ContainsKey(type) ? volumeModifiers[type] : 100;
    }

    public void SetVolumeModifier(ESoundType type, int modifier)
    {
        // Stored without clamping and without raising OnPlayingSoundUpdated; UpdatePlayingSounds
        // applies the change.
        volumeModifiers[type] = modifier;
    }

    /// <summary>
    /// Coroutine that loads every clip of every entry in the bank one after another, waiting on
    /// each request. The bank id must exist, and Dictionary.Add throws if the bank was already
    /// preloaded.
    /// </summary>
    public IEnumerator PreloadSoundBank(SoundBankId bankId)
    {
        var preload = new List<IAssetRequest<AudioClip>>();

        foreach (SoundData soundData in bankDatabase[bankId].Sounddatas)
        {
            foreach (AssetPath sound in soundData.SoundPath)
            {
                IAssetRequest<AudioClip> soundRequest = AssetBundleModule.GetAsset<AudioClip>(sound);
                yield return soundRequest;
                preload.Add(soundRequest);
            }
        }

        preloadedDatabanks.Add(bankId, preload.ToArray());
    }

    public void UnloadSoundBank(SoundBankId bankId)
    {
        // The bank must have been preloaded, or the indexer throws.
        foreach (IAssetRequest<AudioClip> request in preloadedDatabanks[bankId])
        {
            request.Unload();
        }

        preloadedDatabanks.Remove(bankId);
    }

    
    public SoundObject PlaySound(Transform parent, string childName, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null)
    {
        // The sound is played at the child that GetChildrenInHierarchy returns for childName under
        // parent.
        Transform spawnParent = parent.GetChildrenInHierarchy(childName);

        return PlaySound(spawnParent, soundId, args, onSoundReady);
    }

    public SoundObject PlaySound(Vector3 position, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null)
    {
        if (args == null)   
            args = new SoundArguments();
        
        // Adds the position to the offset of a copy, so a reused arguments object keeps its own
        // offset.
        args = new SoundArguments
        {
            delayBeforeActivation = args.delayBeforeActivation,
            duration = args.duration,
            fadeDuration = args.fadeDuration,
            fadeOutDuration = args.fadeOutDuration,
            pitch = args.pitch,
            positionOffset = args.positionOffset + position
        };
        // The sound goes under the shared container with the position folded into the copied
        // offset.
        return PlaySound(container, soundId, args, onSoundReady);
    }
    
    public SoundObject PlaySound(SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null)
    {
        if (args == null)   
            args = new SoundArguments();
        
        // Plays under the shared container with the caller's arguments unchanged.
        return PlaySound(container, soundId, args, onSoundReady);
    }
    
    public SoundObject PlaySound(Transform parent, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null)
    {
        // An unknown id returns null without creating anything.
        if (!soundDatabase.ContainsKey(soundId))
            return null;

        if (args == null)   
            args = new SoundArguments();

        // Example: with MaxInstances 3 and a soundCount of 3 the call is refused, while
        // MaxInstances 0 never refuses.
        if (IsAtMaxInstances(soundId, soundDatabase[soundId].MaxInstances))
            return null;
        
        RegisterNewSoundGroup(soundId);
        // Counted now, before loading, so calls made while earlier clips still load still see the
        // cap.
        soundGroups[soundId].soundCount++;

        GameObject soundGameObj = new GameObject(soundId.ToString());
        soundGameObj.transform.SetParent(parent);
        SoundObject soundObject = soundGameObj.AddComponent<SoundObject>();

        // The SoundObject comes back at once, before its clip has loaded; onSoundReady marks the
        // point where it is initialized.
        CoroutineRunner.Invoke(InstantiateNewSound(soundObject, soundId, args, onSoundReady));

        return soundObject;
    }

    private IEnumerator InstantiateNewSound(SoundObject soundObject, SoundId soundId, SoundArguments args, Action<SoundObject> onSoundReady)
    {
        // The integer overload of Random.Range excludes its upper bound, so with 3 paths this
        // yields 0, 1 or 2.
        int random = Random.Range(0, soundDatabase[soundId].SoundPath.Length);

        IAssetRequest<AudioClip> request =
            AssetBundleModule.GetAsset<AudioClip>(soundDatabase[soundId].SoundPath[random]);
        
        yield return request;

        // A parent destroyed while the clip loaded took this sound with it, so its counted slot
        // and the clip are given back.
        if (soundObject == null)
        {
            soundGroups[soundId].soundCount--;
            request.Unload();
            yield break;
        }

        // From here on, fade, stop and volume updates reach this object through the group list.
        soundGroups[soundId].soundObjects.Add(soundObject);

        // The entry is attached to the arguments so Init receives both together.
        args.data = soundDatabase[soundId];
        
        // Besides the arguments, the SoundObject gets the clip request and the two callbacks it
        // uses to leave its group and to move under the container.
        soundObject.Init(args, soundId, RemoveSound, ParentToContainer, request);
        
        // Runs after Init and before Play, so changes the callback makes are in place before
        // playback starts.
        if (onSoundReady != null)
            onSoundReady.Invoke(soundObject);
        
        soundObject.Play();
    }
    

    private bool IsAtMaxInstances(SoundId soundId, int maxInstance)
    {
        // Zero or negative means no cap, and a sound with no group yet has no instances.
        if (maxInstance <= 0)
            return false;
        
        return soundGroups.ContainsKey(soundId) && soundGroups[soundId].soundCount >= maxInstance;
    }

    private void RegisterNewSoundGroup(SoundId soundId)
    {
        if (!soundGroups.ContainsKey(soundId))
        {
            soundGroups.Add(soundId, new SoundGroupEntry());
        }
    }

    public void FadeOutSoundGroup(SoundId soundId, float fadeOutTime)
    {
        if (!soundGroups.ContainsKey(soundId))
            return;

        // Walks from the end so entries removed during the loop don't shift those still to visit.
        // Destroyed objects compare equal to null and are skipped.
        for (int i = soundGroups[soundId].soundObjects.Count - 1; i >= 0; i--)
        {
            if (soundGroups[soundId].soundObjects[i] != null)
                soundGroups[soundId].soundObjects[i].FadeOut(fadeOutTime);
        }
    }

    public void StopSoundGroup(SoundId soundId)
    {
        if (!soundGroups.ContainsKey(soundId))
            return;

        // Same traversal as FadeOutSoundGroup, calling Dispose(false) on each live object.
        for (int i = soundGroups[soundId].soundObjects.Count - 1; i >= 0; i--)
        {
            if (soundGroups[soundId].soundObjects[i] != null)
                soundGroups[soundId].soundObjects[i].Dispose(false);
        }
    }

    /// <summary>
    /// Callback given to each SoundObject; frees its list entry and its counted slot.
    /// </summary>
    private void RemoveSound(SoundObject soundObj)
    {
        SoundId soundId = soundObj.SoundId;

        if (soundGroups.ContainsKey(soundId))
        {
            soundGroups[soundId].soundObjects.Remove(soundObj);
            soundGroups[soundId].soundCount--;
        }
    }
    
    private void ParentToContainer(SoundObject sound)
    {
        // Callback given to each SoundObject to move it under the shared container.
        sound.transform.SetParent(container);
    }

    /// <summary>
    /// Reapplies volume to every listed sound, then raises OnPlayingSoundUpdated so subscribers can
    /// rescale their own sources.
    /// </summary>
    public void UpdatePlayingSounds()
    {
        foreach (KeyValuePair<SoundId, SoundGroupEntry> keyValuePair in soundGroups)
        {
            for (int i = keyValuePair.Value.soundObjects.Count - 1; i >= 0; i--)
            {
                keyValuePair.Value.soundObjects[i].UpdateSoundVolume();
            }
            
        }

        if (OnPlayingSoundUpdated != null)
        {
            OnPlayingSoundUpdated();
        }
    }
    
    public override void Dispose()
    {
        // The container is destroyed first, then each tracked object, and finally every preloaded
        // bank is unloaded.
        UnityEngine.Object.Destroy(container.gameObject);
        foreach (KeyValuePair<SoundId, SoundGroupEntry> keyValuePair in soundGroups)
        {
            for (int i = keyValuePair.Value.soundObjects.Count - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(keyValuePair.Value.soundObjects[i].gameObject);
                keyValuePair.Value.soundCount--;
            }
        }
        soundGroups.Clear();

        // Keys are copied with ToList because UnloadSoundBank removes entries from the dictionary
        // being walked.
        foreach (SoundBankId bankId in preloadedDatabanks.Keys.ToList())
        {
            UnloadSoundBank(bankId);
        }
        
        base.Dispose();
    }
}
}
