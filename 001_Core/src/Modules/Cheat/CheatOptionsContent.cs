/*
 * Dropdown entry for an OptionDropdownCheatInfo: Init fills the options from the cheat's IdList,
 * and ActivateCheat sends the selected option's text back as the id.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace Modules.Cheat
{
    public class CheatOptionsContent : CheatBaseContent
    {
        public Dropdown dropdown;

        public override void Init(CheatInfo cheatInfo)
        {
            base.Init(cheatInfo);
            
            List<Dropdown.OptionData> optionNames = new List<Dropdown.OptionData>();

            // Direct cast, so this entry must only be given an OptionDropdownCheatInfo; any other
            // type throws InvalidCastException.
            List<string> idList = ((OptionDropdownCheatInfo) cheatInfo).IdList;
            foreach(string idName in idList)
            {
                optionNames.Add(new Dropdown.OptionData(idName));
            }
            
            dropdown.options = optionNames;
            // Updates the shown label to match the newly assigned options.
            dropdown.RefreshShownValue();
            this.cheatInfo = cheatInfo;
        }

        public override void ActivateCheat()
        {
            OptionDropdownCheatInfo optionCheat = cheatInfo as OptionDropdownCheatInfo;
            if (optionCheat != null)
            {
                // The option text is the id itself, since one option was built per id string.
                optionCheat.Execute(dropdown.options[dropdown.value].text);
            }
        }
    }
}
