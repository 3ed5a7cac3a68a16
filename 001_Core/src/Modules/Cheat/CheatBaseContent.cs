/*
 * Base UI entry for one cheat: Init stores the CheatInfo and shows its name, and subclasses
 * override ActivateCheat to run it, while the base version does nothing.
 */
using TMPro;
using UnityEngine;

namespace Modules.Cheat
{
    public class CheatBaseContent : MonoBehaviour
    {
        protected CheatInfo cheatInfo;

        public TextMeshProUGUI cheatNameText;

        public virtual void Init(CheatInfo cheatInfo)
        {
            this.cheatInfo = cheatInfo;
            cheatNameText.text = cheatInfo.name;
        }

        public virtual void ActivateCheat()
        {
            
        }

        void ExecutePropertyCheat()
        {
            
        }

    }
}
