/*
 * Selects among several registered variants of one bundle, with the URL and hash the base class
 * loads coming from the currently selected variant. The first variant added becomes the default,
 * and the selection can change only while nothing is loading or loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{

    internal class VariantInfo
    {
        readonly string assetBundleUrl;
        readonly Hash128 hash;
        readonly string variantName;

        public VariantInfo(string variantName, string assetBundleUrl, Hash128 hash)
        {
            this.variantName = variantName;
            this.assetBundleUrl = assetBundleUrl;
            this.hash = hash;
        }

        public string AssetBundleUrl => assetBundleUrl;

        public Hash128 Hash => hash;

        public string VariantName => variantName;
    }


    internal class AssetBundleVariantInstance : AssetBundleInstance, IAssetBundleVariantInstance
    {
        VariantInfo currentVariantInfo;
        Dictionary<string, VariantInfo> variantByName;

        /// <summary>
        /// The base gets an empty URL because the overridden URL and Hash below read from the
        /// selected variant instead.
        /// </summary>
        public AssetBundleVariantInstance(DependenciesResolver getDependencies, CoroutineRunner coroutineRunner)
            : base(string.Empty, getDependencies, coroutineRunner)
        {
            variantByName = new Dictionary<string, VariantInfo>();
        }

        /// <summary>
        /// At least one AddVariant call must come before this is read, since currentVariantInfo
        /// starts null.
        /// </summary>
        protected override string AssetBundleUrl => currentVariantInfo.AssetBundleUrl;

        protected override Hash128 Hash => currentVariantInfo.Hash;

        public void AddVariant(VariantInfo variantInfo)
        {
            // Dictionary.Add throws on a duplicate or null variant name, before any default is
            // chosen.
            variantByName.Add(variantInfo.VariantName, variantInfo);
            if (currentVariantInfo == null)
            {
                currentVariantInfo = variantInfo;
            }
        }

        public void SetVariant(string variantName)
        {
            if (IsLoading || IsLoaded)
            {
                throw new Exception("Cannot change variant when the bundle is loaded or loading");
            }

            // An unknown name throws KeyNotFoundException and keeps the previous selection.
            currentVariantInfo = variantByName[variantName];
        }
    }
}
