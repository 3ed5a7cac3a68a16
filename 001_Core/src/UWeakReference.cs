using System;

/// <summary>
/// Serializable reference to a Unity object of type T; concrete subclasses fix T.
/// </summary>
[Serializable]
public class UWeakReference<T> where T : UnityEngine.Object
{
}
