using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torrotor.Unity.AssetBundle;
using Core.DataTypes;
using Core.Interface;
using UnityEngine;

namespace Modules.Pool
{
    /// <summary>
    /// Keeps inactive instances as children of one group transform per pool id; a group's child
    /// count is the number of instances available.
    /// </summary>
    internal class PoolModule : BaseModule, IPoolModule
    {
        private const string MainParentName = "PoolModule";

        #region AssertStrings

        private const string AssertPoolGroupExist =
            "PoolModule.GroupExist: group {0} does not exist.";

        private const string AssertAssetLoaded =
            "PoolModule.UnPool: pool is empty and asset {0} is not loaded.";

        private const string AssertSameAsset =
            "PoolModule.GetGroupParent: already contains a group with id = {0} but pooled asset is different." +
            "\nCurrent = {1} {2}" +
            "\nNew = {3} {4}";

        #endregion

        #region Fields

        private Transform poolMainParent;

        private Dictionary<GenericId, PoolGroupInfo> poolGroup = new Dictionary<GenericId, PoolGroupInfo>();

        #endregion

        #region Methods

        public PoolModule() : base(null)
        {
        }

        protected override void Initialize_Internal()
        {
            poolMainParent = new GameObject(MainParentName).transform;
            // Parks the pool far from any scene content, so a pooled object left active stays out
            // of view.
            poolMainParent.position = new Vector3(-3000, -3000, -3000); // Just in case...
            UnityEngine.Object.DontDestroyOnLoad(poolMainParent);
        }

        /// <summary>
        /// Pools a GameObject from AssetBundle
        /// </summary>
        /// <param name="asset">AssetPath of the GameObject want to pool</param>
        /// <param name="quantity">Quantity of object instances want to spawn and pool</param>
        /// <param name="id">Unique Pool Id</param>
        public Coroutine AddToPool(AssetPath asset, int quantity, GenericId id)
        {
            // Returns the coroutine so callers can yield until every instance of the batch exists.
            return CoroutineRunner.Invoke(AddToPool_Internal(new AddToPoolInfo()
            {
                asset = asset,
                id = id,
                quantity = quantity
            }));
        }

        private IEnumerator AddToPool_Internal(AddToPoolInfo config)
        {
            // Reuses an existing group for a repeated id, so a second call adds more instances of
            // that group rather than creating a new group.
            PoolGroupInfo groupParent = GetGroupParent(config);

            if (groupParent == null)
                yield break;

            // The request is kept on the group because later unpooling instantiates from it when
            // the group runs out.
            groupParent.assetRequest = AssetBundleModule.GetAsset<GameObject>(config.asset);
            yield return groupParent.assetRequest;

            for (int i = 0; i < config.quantity; i++)
            {
                var go = UnityEngine.Object.Instantiate(groupParent.assetRequest.Asset, groupParent.groupParent, false);

                //Try get Poolable component, if it doesn't have then its just add an object with Disable method!
                var poolable = go.GetComponent<PooledObject>();

                if (poolable != null)
                    poolable.poolId = config.id;

                go.SetActive(false);

                // Spreads the instantiation over frames, one instance per frame, to avoid a spike
                // for large quantities.
                yield return null;
            }
        }

        /// <summary>
        /// The asset recorded for a group is the one from the first call; a later call with the
        /// same id and a different asset keeps the old record.
        /// </summary>
        private PoolGroupInfo GetGroupParent(AddToPoolInfo addInfo)
        {
            GenericId id = addInfo.id;

            if (poolGroup.ContainsKey(addInfo.id))
            {
                return poolGroup[id];
            }

            return CreateNewGroup(addInfo);
        }

        private PoolGroupInfo CreateNewGroup(AddToPoolInfo addInfo)
        {
            GenericId id = addInfo.id;

            var parent = new GameObject(id.ToString()).transform;
            parent.parent = poolMainParent;
            parent.localPosition = Vector3.zero;

            var info = new PoolGroupInfo()
            {
                groupParent = parent,
                asset = addInfo.asset
            };

            poolGroup.Add(id, info);
            return info;
        }


        /// <summary>
        /// Get a GameObject from pool of objects
        /// </summary>
        /// <param name="id">Unique Pool Id</param>
        /// <param name="parent">Parent transform for the object</param>
        /// <param name="createNewIfEmpty">
        /// If it's true, method will Instantiate a new object if pool is empty
        /// and if is false, will return null
        /// </param>
        /// <returns>Null if no instance available</returns>
        public GameObject UnPool(GenericId id, Transform parent, bool createNewIfEmpty = true)
        {
            // When the group is empty and creation is allowed, one new instance is put into the
            // group first, so the shared path below always finds a child.
            if (CheckIfPoolEmpty(id, createNewIfEmpty))
                return null;

            return UnPool_Internal(id, parent);
        }

        /// <summary>
        /// Get a GameObject from pool of objects
        /// </summary>
        /// <param name="id">Unique Pool Id</param>
        /// <param name="position">Position we want object to be?</param>
        /// <param name="createNewIfEmpty">
        /// If it's true, method will Instantiate a new object if pool is empty
        /// and if is false, will return null
        /// </param>
        /// <returns>Null if no instance available</returns>
        public GameObject UnPool(GenericId id, Vector3 position, bool createNewIfEmpty = true)
        {
            if (CheckIfPoolEmpty(id, createNewIfEmpty))
                return null;

            return UnPool_Internal(id, position);
        }

        private bool CheckIfPoolEmpty(GenericId id, bool createNewIfEmpty)
        {
            // Growing on demand requires the asset request to have finished; before that, none is
            // available.
            if (poolGroup[id].groupParent.childCount == 0)
            {
                if (!createNewIfEmpty || !poolGroup[id].assetRequest.Complete)
                    return true;

                // Marked with its pool like the instances made by AddToPool.
                var poolable = UnityEngine.Object.Instantiate(poolGroup[id].assetRequest.Asset, poolGroup[id].groupParent, false).GetComponent<PooledObject>();
                if (poolable != null)
                    poolable.poolId = id;
            }
            return false;
        }

        private GameObject UnPool_Internal(GenericId id, Transform parent)
        {
            // Positions at the parent first, then reparents while keeping world position, so the
            // object ends up at the parent's origin.
            GameObject go = UnPool_Internal(id, parent.position);
            go.transform.SetParent(parent);
            return go;
        }

        private GameObject UnPool_Internal(GenericId id, Vector3 position)
        {
            // Takes the first child; after reparenting to null it leaves the group, so the next
            // call gets the next one.
            var child = poolGroup[id].groupParent.GetChild(0);
            child.position = position;
            // Detached to the scene root, where it no longer carries the pool's do-not-destroy
            // status.
            child.SetParent(null);
            var go = child.gameObject;
            go.SetActive(true);

            var poolable = go.GetComponent<PooledObject>();
            if (poolable != null)
                poolable.OnUnPool();

            return child.gameObject;
        }

        /// <summary>
        /// Put a GameObject in pool again
        /// </summary>
        public void Pool(GenericId id, GameObject objectToPool)
        {
            // OnPool runs before deactivation so the component can still react while active.
            var poolable = objectToPool.GetComponent<PooledObject>();

            if (poolable != null)
                poolable.OnPool();

            objectToPool.gameObject.SetActive(false);
            var t = objectToPool.transform;
            // The object joins the group given by id, not necessarily the group it came from; the
            // id must exist.
            t.SetParent(poolGroup[id].groupParent);
            t.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Remove a group and destroy all instances of the asset
        /// stored in the pool
        /// </summary>
        /// <param name="id">Unique Pool Id</param>
        public void RemovePool(GenericId id, bool unloadAsset)
        {
            var childCount = poolGroup[id].groupParent.childCount;
            // Walks backwards so indices stay valid while children are destroyed.
            for (int i = childCount - 1; i >= 0; --i)
            {
                UnityEngine.Object.Destroy(poolGroup[id].groupParent.GetChild(i).gameObject);
            }

            if (unloadAsset)
                poolGroup[id].assetRequest.Unload();

            UnityEngine.Object.Destroy(poolGroup[id].groupParent.gameObject);
            poolGroup.Remove(id);
        }

        /// <summary>
        /// Check if group name exist
        /// </summary>
        /// <param name="id">Unique Pool Id</param>
        /// <returns>true if exist</returns>
        public bool PoolGroupExist(GenericId id)
        {
            return poolGroup.ContainsKey(id);
        }

        #endregion

        #region IDisposable

        public override void Dispose()
        {
            // Unloads every group's asset on shutdown, regardless of what RemovePool callers
            // chose.
            foreach (KeyValuePair<GenericId, PoolGroupInfo> keyValuePair in poolGroup)
            {
                keyValuePair.Value.assetRequest.Unload();
                keyValuePair.Value.assetRequest = null;
            }

            UnityEngine.Object.Destroy(poolMainParent.gameObject);
            poolGroup.Clear();
            poolGroup = null;
            base.Dispose();
        }

        #endregion

        private class AddToPoolInfo
        {
            public GenericId id;
            public AssetPath asset;
            public int quantity;
        }

        private class PoolGroupInfo
        {
            public Transform groupParent;
            public AssetPath asset;
            public IAssetRequest<GameObject> assetRequest;
        }
    }
}
