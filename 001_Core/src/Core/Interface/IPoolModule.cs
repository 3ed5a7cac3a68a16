/*
 * Object-pool contract keyed by GenericId: AddToPool fills a group from an AssetPath and returns a
 * Coroutine that callers can yield on, UnPool takes instances out, Pool puts them back, and
 * RemovePool drops the group.
 */
using System;
using Torrotor.Unity.AssetBundle;
using Core.DataTypes;
using UnityEngine;

namespace Core.Interface
{
	interface IPoolModule : IBaseModule, IDisposable
	{
		Coroutine AddToPool(AssetPath asset, int quantity, GenericId id);
		GameObject UnPool(GenericId id, Transform parent, bool createNewIfEmpty = true);
		GameObject UnPool(GenericId id, Vector3 position, bool createNewIfEmpty = true);
		void Pool(GenericId id, GameObject objectToPool);
		void RemovePool(GenericId id, bool unloadAsset);
		bool PoolGroupExist(GenericId id);
	}
}
