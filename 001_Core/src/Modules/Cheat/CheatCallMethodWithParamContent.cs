/*
 * Entry for a cheat that takes one string: ActivateCheat passes the input field's current text,
 * and does nothing for other CheatInfo types.
 */
using TMPro;
using UnityEngine.UI;

namespace Modules.Cheat
{
    public class CheatCallMethodWithParamContent : CheatBaseContent
    {
        public InputField inputField;
        
        public override void ActivateCheat()
        {
            CallMethodParamCheatInfo methodCheat = cheatInfo as CallMethodParamCheatInfo;
            methodCheat?.Execute(inputField.text);
        }
    }
}
