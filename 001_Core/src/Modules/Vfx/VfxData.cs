/*
 * Serializable pair of an effect id and the asset path it loads from, set in the constructor and
 * read through getters.
 */
using System;

using Torrotor.Unity.AssetBundle;

using UnityEngine;

namespace Modules.Vfx
{
    [Serializable]
    public sealed class VfxData
    {
        public VfxData(string id, AssetPath asset)
        {
            vfxId = id;
            vfxAsset = asset;
        }

        public string VfxId { get { return vfxId; } }

        public AssetPath VfxAsset { get { return vfxAsset; } }

        [SerializeField]
        private string vfxId = null;

        [SerializeField]
        private AssetPath vfxAsset = null;
    }
}
