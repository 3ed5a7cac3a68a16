/*
 * Visual-effects contract in which PrepareVfxPool warms a pool for a GenericId as a Coroutine.
 * Three SpawnVfx overloads place an effect under a parent, under a child named by childName, or at
 * a world position, and each takes an optional callback that receives the VfxObject.
 */
using System;
using Core.DataTypes;
using Modules.Vfx;
using UnityEngine;

namespace Core.Interface
{
	interface IVfxModule : IBaseModule, IDisposable
	{	
		bool AutoPool { get; set; }
		Coroutine PrepareVfxPool(GenericId vfxId, int quantity);
		VfxObject SpawnVfx(Transform parent, string childName, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null);
		VfxObject SpawnVfx(Transform parent, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null);
		VfxObject SpawnVfx(Vector3 position, GenericId vfxId, VfxArguments args = null, Action<VfxObject> onVfxReady = null);
	}
}
