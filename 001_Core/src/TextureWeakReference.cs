/*
 * A non-generic, Serializable subclass of UWeakReference<Texture> that adds no members.
 */
using UnityEngine;

[System.Serializable]
public class TextureWeakReference : UWeakReference<Texture>
{
    
}
