// Stand-in for Unity's WWWForm: the type only, named by a vendor interface signature (added by the vendor helper).
namespace UnityEngine
{
    public class WWWForm { }
}
