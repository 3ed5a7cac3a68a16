/*
 * Lists the asset bundle files published for one game version and bundle version, in a form
 * JsonUtility can read and write. VersionData keeps one AssetBundleFileInfo per bundle in a list
 * and names its JSON file after the game version. It answers checksum lookups through a dictionary
 * that it builds from that list on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Torrotor.Unity.AssetBundle
{
    [System.Serializable]
    public class VersionData
    {
        /// <summary>
        /// GetFileName("1.2") produces "version_data_1.2".
        /// </summary>
        private const string FileBaseName = "version_data_{0}";

        [SerializeField]
        private string assetbundleVersion;
        [SerializeField]
        private List<AssetBundleFileInfo> filesInfo;
        [SerializeField]
        private string gameVersion;

        /// <summary>
        /// Not serialized. It is filled on the first GetChecksum call and is not refreshed by later
        /// Add calls.
        /// </summary>
        private Dictionary<string, string> checksumsByAssetBundleName;


        public VersionData(string gameVersion, string assetbundleVersion)
        {
            this.gameVersion = gameVersion;
            this.assetbundleVersion = assetbundleVersion;
            filesInfo = new List<AssetBundleFileInfo>();
        }

        public static string GetFileName(string gameVersion)
        {
            return string.Format(FileBaseName, gameVersion);
        }


        public string AssetbundleVersion
        {
            get { return assetbundleVersion; }
        }

        public List<AssetBundleFileInfo> FilesInfo
        {
            get { return filesInfo; }
        }

        public string GameVersion
        {
            get { return gameVersion; }
        }


        public void Add(string assetBundleName, string checksum, int fileSize)
        {
            filesInfo.Add(new AssetBundleFileInfo(assetBundleName, checksum, fileSize));
        }

        /// <summary>
        /// If two entries share a name, ToDictionary throws. A name that is not in the list makes
        /// the indexer throw KeyNotFoundException rather than return null.
        /// </summary>
        public string GetChecksum(string assetBundleName)
        {
            var dict = checksumsByAssetBundleName ??
                       (checksumsByAssetBundleName = filesInfo.ToDictionary(a => a.AssetBundleName, a => a.Checksum));

            return dict[assetBundleName];
        }
    }

    /// <summary>
    /// A single bundle entry inside VersionData, serialized through its private SerializeField
    /// fields.
    /// </summary>
    [System.Serializable]
    public class AssetBundleFileInfo
    {
        [SerializeField]
        private string assetBundleName;
        [SerializeField]
        private string checksum;
        [SerializeField]
        private int fileSize;

        public AssetBundleFileInfo(string assetBundleName, string checksum, int fileSize)
        {
            this.assetBundleName = assetBundleName;
            this.checksum = checksum;
            this.fileSize = fileSize;
        }

        public string AssetBundleName
        {
            get { return assetBundleName; }
        }

        public string Checksum
        {
            get { return checksum; }
        }

        public int FileSize
        {
            get { return fileSize; }
        }
    }
}
