/*
 * ScriptableObject asset holding a serialized list of VfxData entries and exposing that same
 * mutable list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Modules.Vfx
{
    public sealed class VfxDatabase : ScriptableObject, IVfxDatabase
    {
        [SerializeField] List<VfxData> vfxdatas = new List<VfxData>();
        public List<VfxData> Vfxdatas { get { return vfxdatas; } }
    }
}
