/*
 * Keeps cheats grouped into categories by their category string and tracks the current category
 * for the cheat prompt view. Initialize_Internal loads the config and adds the toggle listener
 * component. It also registers a General cheat that toggles the panel, so a category exists before
 * the list is read. SwitchCategory and GetCheatList wrap the current index around the category
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrotor.Unity.AssetBundle;
using Core.Interface;
using Modules.UI;
using UnityEngine;

namespace Modules.Cheat
{
    class CheatModule : BaseModule, ICheatModule
    {
        public CheatModule(string moduleConfigPath) : base(moduleConfigPath)
        {
        }

        IAssetRequest<CheatModuleConfig> moduleConfigRequest;
        
        CheatModuleConfig Config { get; set; }
        GameObject cheatModuleGo;

        List<CheatCategory> cheatCategories = new List<CheatCategory>();
        
        int currentCategory = 0;
        
        IUIModule uiModule;
        
        protected override void Initialize_Internal()
        {
            uiModule = GameEngine.Module<IUIModule>();
            Config = Resources.Load(moduleConfigPath) as CheatModuleConfig;
            GameEngine.AddComponent<CheatPannelToggleListener>();
            
            CallMethodCheatInfo toggleCheatPanelCheat = new CallMethodCheatInfo("Close Cheat Panel", "General", ToggleCheatPanel);
            AddCheat(toggleCheatPanelCheat);
            
            
            AddGeneralCheats();
            
            
        }

        void AddGeneralCheats()
        {
        }

        /// <summary>
        /// Cheats are unique by name within a category: re-adding a name removes the old entry and
        /// appends the new one at the end.
        /// </summary>
        public void AddCheat(CheatInfo cheat)
        {
            // A category is created the first time its string is used.
            if (!cheatCategories.Exists(x => x.Id == cheat.category))
            {
                cheatCategories.Add(new CheatCategory(cheat.category));
            }

            CheatCategory category = cheatCategories.Find(c => c.Id == cheat.category);
            CheatInfo alreadyExistingCheat = category.cheats.Find(x => x.name == cheat.name);
            if (alreadyExistingCheat != null)
            {
                category.cheats.Remove(alreadyExistingCheat);
            }
            category.cheats.Add(cheat);
        }

        /// <summary>
        /// Removal matches by reference, not by name; a category left empty is dropped, which can
        /// leave currentCategory past the end until GetCheatList resets it.
        /// </summary>
        public void RemoveCheat(CheatInfo cheat)
        {
            if (cheatCategories.Exists(x => x.Id == cheat.category))
            {
                CheatCategory category = cheatCategories.Find(c => c.Id == cheat.category);
                category.cheats.Remove(cheat);
                if (category.cheats.Count <= 0)
                {
                    cheatCategories.Remove(category);
                }
            }
        }

        /// <summary>
        /// Only a CheatPrompt that is already open is updated.
        /// </summary>
        public void Refresh()
        {
            CheatPrompt view = uiModule.GetView<CheatPrompt>();
            if (view != null)
            {
                view.UpdateCheatList();
            }
        }

        public void ToggleCheatPanel()
        {

            // The panel is shown when it is not open, and closed otherwise.
            if (uiModule.GetView<CheatPrompt>() != null)
            {
                uiModule.CloseView(typeof(CheatPrompt));
            }
            else
            {
                uiModule.ShowView(typeof(CheatPrompt), EViewLayer.Modal);
            }
        }

        /// <summary>
        /// Wraps at both ends: with three categories, index 2 plus 1 goes to 0, and index 0 minus 1
        /// goes to 2.
        /// </summary>
        public void SwitchCategory(int direction)
        {
            currentCategory += direction;
            if (currentCategory < 0)
            {
                currentCategory = cheatCategories.Count - 1;
            }

            if (currentCategory >= cheatCategories.Count)
            {
                currentCategory = 0;
            }

        }

        /// <summary>
        /// Needs at least one category, since index 0 is read after the reset.
        /// </summary>
        public CheatCategory GetCheatList()
        {
            if (currentCategory >= cheatCategories.Count)
            {
                currentCategory = 0;
            }
            return cheatCategories[currentCategory];
        }
    }
}
