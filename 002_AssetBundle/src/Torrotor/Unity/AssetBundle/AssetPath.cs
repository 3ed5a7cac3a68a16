/*
 * Names an asset and the bundle holding it, keeping both in Unity-serialized private fields
 * exposed as read-only properties.
 */
using System;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    [System.Serializable]
    public sealed class AssetPath : IAssetPath
    {
        [SerializeField]
        private string assetBundle;

        [SerializeField]
        private string assetName;

        /// <summary>
        /// The asset name comes first and the bundle name second.
        /// </summary>
        public AssetPath(string assetName, string assetBundle)
        {
            this.assetName = assetName;
            this.assetBundle = assetBundle;
        }

        public string AssetBundle => assetBundle;

        public string AssetName => assetName;
    }
}
