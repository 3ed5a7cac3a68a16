// Stand-in for Unity's AudioClip (its length only), written by the asset-bundle work until the engine stand-in has one; delete this file then.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
