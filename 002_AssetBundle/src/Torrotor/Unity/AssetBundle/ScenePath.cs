/*
 * A serializable, read-only pair naming a scene and the asset bundle that contains it.
 */
using System;
using UnityEngine;

namespace Torrotor.Unity.AssetBundle
{
	[Serializable]
	public sealed class ScenePath: IScenePath
	{
		[SerializeField]
		private string assetBundle;
		[SerializeField]
		private string sceneName;

		/// <summary>
		/// The scene name comes first and the bundle name second.
		/// </summary>
		public ScenePath (string sceneName, string assetbundle)
		{
			this.sceneName = sceneName;
			this.assetBundle = assetbundle;
		}


		public string AssetBundle {get {return assetBundle;}}
		public string SceneName {get {return sceneName;}}

	}
}
