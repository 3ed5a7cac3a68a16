/*
 * Holds a serialized asset path to a VFX database, exposed read-only.
 */
using UnityEngine;
using Torrotor.Unity.AssetBundle;

namespace Modules.Vfx
{
    public sealed class VfxModuleConfig : ScriptableObject
    {
        [SerializeField] private AssetPath vfxDatabase;
        public AssetPath VfxDatabase{ get { return vfxDatabase; } }
    }
}
