/*
 * A non-generic, Serializable subclass of UWeakReference<View> that adds no members.
 */
namespace Modules.UI
{
    [System.Serializable]
    public class WeakViewReference : UWeakReference<View> { }
}
