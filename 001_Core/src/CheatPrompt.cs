/*
 * Displays the cheat module's current category as a list of rows, one per cheat, choosing a row
 * prefab by the cheat's info type. The list is rebuilt on each Intro and after SwitchCategory,
 * which first passes the direction to the module. Every rebuild destroys the previous rows, then
 * creates and initialises new ones under cheatContent.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Interface;
using Modules.Cheat;
using Modules.UI;
using TMPro;
using UnityEngine;

public class CheatPrompt : View {
    [SerializeField]
    private TextMeshProUGUI category;

    [SerializeField]
    private GameObject cheatContentCallMethodPrefab;

    [SerializeField]
    private GameObject cheatContentCallMethodWithParamPrefab;

    [SerializeField]
    private GameObject cheatContentMethodModifierPrefab;

    [SerializeField]
    private GameObject dropdownSelectionCheat;

    [SerializeField]
    private GameObject cheatContent;

    private ICheatModule cheatModule;

    protected override IEnumerator Initialize_Internal()
    {
        cheatModule = GameEngine.Module<ICheatModule>();
        CheatPromptViewInfo info = ViewInfo as CheatPromptViewInfo;
        if (info != null) {
        }
        yield return null;
    }

    public override IEnumerator Intro(string trigger = "Intro")
    {
        UpdateCheatList();
        yield return base.Intro(trigger);
    }

    public void SwitchCategory(int direction)
    {
        // The module changes category before the rebuild, so UpdateCheatList reads the new
        // category.
        cheatModule.SwitchCategory(direction);
        UpdateCheatList();
    }

    public void UpdateCheatList()
    {
        ClearPreviousCheatsUi();
        CheatCategory cheatCategory = cheatModule.GetCheatList();
        category.text = cheatCategory.Id;
        List<CheatInfo> cheats = cheatCategory.cheats;

        for (int i = 0; i < cheats.Count; i++) {
            CheatBaseContent cheatRow = null;
            // The quantity dropdown type is tested before the plain dropdown type, so an object
            // that is both gets the modifier prefab. Any unmatched type falls back to the
            // call-method prefab.
            if (cheats[i] is CallMethodCheatInfo) {
                cheatRow = Instantiate(cheatContentCallMethodPrefab).GetComponent<CheatBaseContent>();
            } else if (cheats[i] is CallMethodParamCheatInfo) {
                cheatRow = Instantiate(cheatContentCallMethodWithParamPrefab).GetComponent<CheatBaseContent>();
            } else if (cheats[i] is OptionDropdownQuantityCheatInfo) {
                cheatRow = Instantiate(cheatContentMethodModifierPrefab).GetComponent<CheatBaseContent>();
            } else if (cheats[i] is OptionDropdownCheatInfo) {
                cheatRow = Instantiate(dropdownSelectionCheat).GetComponent<CheatBaseContent>();
            } else {
                cheatRow = Instantiate(cheatContentCallMethodPrefab).GetComponent<CheatBaseContent>();
            }

            // Passing false keeps the prefab's local layout instead of preserving its world
            // transform under the new parent.
            cheatRow.transform.SetParent(cheatContent.transform, false);
            cheatRow.gameObject.transform.localScale = Vector3.one;
            cheatRow.gameObject.transform.localPosition = Vector3.zero;

            cheatRow.Init(cheats[i]);
        }
    }

    private void ClearPreviousCheatsUi()
    {
        int childCount = cheatContent.transform.childCount;
        // Walks the indices from last to first, so each GetChild(i) refers to a child not yet
        // visited.
        for (int i = childCount - 1; i >= 0; i--) {
            Destroy(cheatContent.transform.GetChild(i).gameObject);
        }
    }
}
