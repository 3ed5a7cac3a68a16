/*
 * Entry for a parameterless cheat; ActivateCheat runs it only when the stored info is a
 * CallMethodCheatInfo, and otherwise does nothing.
 */
using TMPro;

namespace Modules.Cheat
{
    public class CheatCallMethodContent : CheatBaseContent
    {
        public override void Init(CheatInfo cheatInfo)
        {
            base.Init(cheatInfo);
            this.cheatInfo = cheatInfo;
        }

        public override void ActivateCheat()
        {
            CallMethodCheatInfo methodCheat = cheatInfo as CallMethodCheatInfo;
            methodCheat?.Execute();
        }
    }
}
