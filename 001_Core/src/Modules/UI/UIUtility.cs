/*
 * Empty class in Modules.UI with no members.
 */
using UnityEngine;

namespace Modules.UI
{
    public class UIUtility 
    {
    }
}
