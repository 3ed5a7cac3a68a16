/*
 * Holds a version name in a private field that Unity serializes through SerializeField, while code
 * reads it only.
 */
using System;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{

    [System.Serializable]
    public class AssetBundleVersion : IAssetBundleVersion
    {
        [SerializeField]
        string versionName;

        public AssetBundleVersion(string versionName)
        {
            this.versionName = versionName;
        }

        public string VersionName => versionName;
    }

}
