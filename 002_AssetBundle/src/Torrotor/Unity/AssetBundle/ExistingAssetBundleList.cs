/*
 * Wraps an array of bundle names in a serializable class; the array is stored and returned by
 * reference.
 */
using System;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
    [Serializable]
    public class ExistingAssetBundleList
    {
        [SerializeField]
        private string[] assetbundles;

        public ExistingAssetBundleList(string[] assetbundles)
        {
            this.assetbundles = assetbundles;
        }

        public string[] Assetbundles => assetbundles;
    }
}
