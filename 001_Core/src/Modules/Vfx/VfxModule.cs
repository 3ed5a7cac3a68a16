/*
 * Spawns and tracks particle effects by GenericId, taking each effect's asset from a database of
 * VfxData. Every spawn creates an empty wrapper GameObject with a VfxObject and returns it at
 * once. A coroutine then fills the wrapper, either from the pool module when a pool exists for the
 * id or by instantiating the asset from a load request shared by the id's group. It calls Init and
 * the ready callback, and StartVfx then plays the effect after any delay. VfxObject reports back
 * through RemoveVfx when it goes away, and CheckForVfxUnload releases a group's asset once nothing
 * still needs it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torrotor.Unity.AssetBundle;
using Modules;
using Modules.Pool;
using Modules.Vfx;
using UnityEngine;
using Core.DataTypes;
using Core.Interface;

namespace Modules.Vfx
{
internal sealed class VfxModule : BaseModule, IVfxModule
    {
        private const string AssertDatabaseExist = "VfxModule.VfxExist: database not loaded.";
        private const string AssertVfxExist = "VfxModule.VfxExist: database does not contain id {0} (parent = {1})";
        private const string AssertTransformIsNull = "VfxModule.SpawnVfx: parent transform cannot be null \nVfx = {0}";
        private const string AssertChildExist = "VfxModule.SpawnVfx: Could not find child {0}\nParent = {1}\nVfx = {2}";
        private const string AssertVfxNull = "VfxModule.InstantiateNewVfx: trying to instantiate a null vfx.\nVfx = {0}\nLoadingComplete = {1}";
        private const string AssertVfxRequestNull = "VfxModule.InstantiateNewVfx: trying to instantiate a vfx but its asset request was destroyed.\nVfx = {0}";

        private VfxDatabase config;

        /// <summary>
        /// Per-id bookkeeping: vfxCount rises when a spawn is requested and falls in RemoveVfx. vfx
        /// gains an entry only once the wrapper is initialized, so the two differ while spawns are
        /// still loading.
        /// </summary>
        private class VfxGroupInfo
        {
            public int vfxCount;
            public IAssetRequest<GameObject> vfxAssetRequest;
            public List<VfxObject> vfx = new List<VfxObject>();
        }
        
        private Dictionary<GenericId, VfxGroupInfo> vfxGroups = new Dictionary<GenericId, VfxGroupInfo>();

        private Dictionary<GenericId, VfxData> database;
         
        private IPoolModule poolModule;
        private Transform container;

        public VfxModule(string moduleConfig)
            :base(moduleConfig)
        {           
            poolModule = GameEngine.Module<IPoolModule>();
        }

        public bool AutoPool { get; set; }

        protected override void Initialize_Internal()
        {
            container = new GameObject("VfxAssetContainer").transform;
            UnityEngine.Object.DontDestroyOnLoad(container);
            // The config is loaded from Resources at the path given to the constructor and must be
            // a VfxDatabase; ToDictionary throws if two entries share a VfxId.
            config = Resources.Load(moduleConfigPath) as VfxDatabase;

            database = config.Vfxdatas.ToDictionary(a => new GenericId(a.VfxId), a => a);
        }

        public Coroutine PrepareVfxPool(GenericId vfxId, int quantity)
        {
            // Indexing database throws KeyNotFoundException for an id that is not in it.
            return poolModule.AddToPool(database[vfxId].VfxAsset, quantity, vfxId);
        }

        public VfxObject SpawnVfx(Transform parent, string childName, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null)
        {
            Transform childTransform = parent.GetChildrenInHierarchy(childName);
            return SpawnVfx_internal(childTransform, vfxId, GetArguments(args),onVfxReady);
        }

        public VfxObject SpawnVfx(Vector3 position, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null)
        {
            // The arguments are cloned, so the added position and any duration Init writes never
            // change the caller's instance. Example: a positionOffset of (0,1,0) spawned at
            // (5,0,0) gives (5,1,0), applied as the local position under the container.
            VfxArguments tempArgs = GetArguments(args);
            tempArgs.positionOffset += position;
            return SpawnVfx_internal(container, vfxId, tempArgs,onVfxReady);
        }

        public VfxObject SpawnVfx(Transform parent, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null)
        {
            return SpawnVfx_internal(parent, vfxId, GetArguments(args),onVfxReady);
        }

        public VfxObject SpawnVfx_internal(Transform parent, GenericId vfxId, VfxArguments args, Action<VfxObject> onVfxReady = null)
        {
            RegisterNewVfxGroup(vfxId);
            vfxGroups[vfxId].vfxCount++;
            // The wrapper is named after the id and may have no parent, in which case Init treats
            // positionOffset as a world position.
            GameObject goVfxObject = new GameObject(vfxId.ToString());

            if(parent != null)
                goVfxObject.transform.SetParent(parent);
            VfxObject vfxObject = goVfxObject.AddComponent<VfxObject>();

            // The choice is made at spawn time: with a pool for the id the effect comes from that
            // pool, otherwise a fresh copy is instantiated.
            if (poolModule.PoolGroupExist(vfxId))
                CoroutineRunner(SpawnVfxFromPool(vfxObject, vfxId, args, onVfxReady));
            else
                CoroutineRunner(InstantiateNewVfx(vfxObject, vfxId, args, onVfxReady));

            // Returned before the effect is ready; use onVfxReady to act once Init has run.
            return vfxObject;
        }

        private IEnumerator SpawnVfxFromPool(VfxObject vfxObject, GenericId vfxId, VfxArguments args, Action<VfxObject> onVfxReady)
        {
            // The pooled child is parented under the wrapper so Init can find it with GetChild(0).
            // A pool whose asset is still loading has none to give yet, so this waits for it.
            GameObject vfxPooledGameObject;
            while ((vfxPooledGameObject = poolModule.UnPool(vfxId, vfxObject.transform, true)) == null)
                yield return null;
            vfxPooledGameObject.transform.SetParent(vfxObject.transform);
            // Setting poolId lets DestroyVfx hand the child back to the pool and lets
            // CheckForVfxUnload count this entry as pooled.
            vfxObject.poolId = vfxId;
            vfxGroups[vfxId].vfx.Add(vfxObject);
            vfxObject.Init(args, vfxId, RemoveVfx, ParentToContainer);

            if(onVfxReady != null)
                onVfxReady(vfxObject);

            CoroutineRunner(StartVfx(vfxObject));
        }

        private IEnumerator InstantiateNewVfx(VfxObject vfxObject, GenericId vfxId, VfxArguments args, Action<VfxObject> onVfxReady)
        {
            // With AutoPool on, a pool of one is prepared first and awaited.
            yield return AutoPoolRoutine(vfxId);

            if (vfxGroups[vfxId].vfxAssetRequest == null)
            {
                vfxGroups[vfxId].vfxAssetRequest = AssetBundleModule.GetAsset<GameObject>(database[vfxId].VfxAsset);
                yield return vfxGroups[vfxId].vfxAssetRequest;
            }
            // In scenarios where multiple queued Init had the necessity to load the same pool asset, the asset would be null because an asset request would already be in process.
            // The asset would be set after the previous request is done, so we wait for it if the request is not complete
            else if(!vfxGroups[vfxId].vfxAssetRequest.Complete)
            {
                yield return vfxGroups[vfxId].vfxAssetRequest;
            }
            
            // Each spawn gets its own copy of the shared loaded asset; the request stays on the
            // group so later spawns reuse it.
            GameObject go = GameObject.Instantiate(vfxGroups[vfxId].vfxAssetRequest.Asset);

            go.transform.SetParent(vfxObject.transform);
            // Left active so Init finds its particles; Init switches it off until StartVfx calls
            // Play, which honours delayBeforeActivation.
            vfxGroups[vfxId].vfx.Add(vfxObject);
            vfxObject.Init(args, vfxId, RemoveVfx, ParentToContainer);

            if(onVfxReady != null)
                onVfxReady(vfxObject);

            CoroutineRunner(StartVfx(vfxObject));
        }

        private IEnumerator StartVfx(VfxObject vfxObject)
        {
            if (vfxObject.VfxArgs.delayBeforeActivation > 0)
                yield return new WaitForSeconds(vfxObject.VfxArgs.delayBeforeActivation);

            // Plays only if the wrapper was not destroyed during the delay and its group still
            // tracks it.
            if (vfxObject != null && vfxGroups.ContainsKey(vfxObject.VfxId) && vfxGroups[vfxObject.VfxId].vfx.Contains(vfxObject))
                vfxObject.Play();
        }

        private void RegisterNewVfxGroup(GenericId vfxId)
        {
            if (!vfxGroups.ContainsKey(vfxId))
                vfxGroups.Add(vfxId, new VfxGroupInfo());
        }

        public void ClearVfxGroup(GenericId vfxId, bool clearPool)
        {
            if (!vfxGroups.ContainsKey(vfxId))
                return;

            // Walks backwards so that an entry removed from the list during its own Dispose does
            // not shift the ones still to visit; null entries are skipped.
            for (int i = vfxGroups[vfxId].vfx.Count - 1; i >= 0; i--)
            {
                if (vfxGroups[vfxId].vfx[i] != null)
                    vfxGroups[vfxId].vfx[i].Dispose(false);
            }

            if (clearPool && poolModule.PoolGroupExist(vfxId))
                poolModule.RemovePool(vfxId, true);

            CheckForVfxUnload(vfxId);
        }

        private void RemoveVfx(VfxObject vfxObj)
        {
            GenericId vfxId = vfxObj.VfxId;
            if (vfxGroups.ContainsKey(vfxId))
            {
                vfxGroups[vfxId].vfx.Remove(vfxObj);
                // Reached through VfxObject's dispose callback, from DestroyVfx or OnDestroy.
                vfxGroups[vfxId].vfxCount--;
            }
            
            CheckForVfxUnload(vfxObj.VfxId);
        }
        
        private void CheckForVfxUnload(GenericId vfxId)
        {
            // Unload test: every tracked entry must have a valid poolId, and vfxCount must equal
            // the tracked count, meaning no spawn is still loading. Example: three spawns, two
            // initialized from the pool and one still waiting, give a count of 3 against 2
            // entries, so the asset stays. An empty group with a stored request passes and is
            // unloaded.
            if (vfxGroups.ContainsKey(vfxId))
            {
                // Flag to check if all VFXs are returned to a pool
                bool poolFull = true;
                // Check each VFX to see if they were returned to a pool
                for (int i = 0; i < vfxGroups[vfxId].vfx.Count; i++)
                {
                    if (vfxGroups[vfxId].vfx[i].poolId == null || vfxGroups[vfxId].vfx[i].poolId == GenericId.Invalid)
                        poolFull = false;
                }
                // Unload the asset
                if (poolFull && vfxGroups[vfxId].vfxAssetRequest != null && vfxGroups[vfxId].vfxCount == vfxGroups[vfxId].vfx.Count)
                {
                    vfxGroups[vfxId].vfxAssetRequest.Unload();
                    // Clearing the reference makes the next non-pooled spawn start a new load.
                    vfxGroups[vfxId].vfxAssetRequest = null;
                }
            }
        }

        private void ParentToContainer(VfxObject vfx)
        {
            // Keeps the world position, so an effect detached from a moving parent stays where it
            // was.
            vfx.transform.SetParent(container, true);
        }

        private IEnumerator AutoPoolRoutine(GenericId id)
        {
            if (AutoPool)
                yield return PrepareVfxPool(id, 1);
        }

        private VfxArguments GetArguments(VfxArguments args)
        {
            return args == null ? new VfxArguments() : args.Clone();
        }

        public override void Dispose()
        {
            // Destroys the container and every tracked wrapper, then forgets all groups.
            UnityEngine.Object.Destroy(container.gameObject);

            foreach (var vfxGroup in vfxGroups)
            {
                for (int i = vfxGroup.Value.vfx.Count - 1; i >= 0; i--)
                {
                    UnityEngine.Object.Destroy(vfxGroup.Value.vfx[i].gameObject);
                }
            }

            vfxGroups.Clear();
            base.Dispose();
        }

    }
}
