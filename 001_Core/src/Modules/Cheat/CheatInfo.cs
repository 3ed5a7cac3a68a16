/*
 * CheatInfo carries the display name and the category string that CheatModule groups by. Each
 * subclass wraps a delegate of a different shape, and its Execute forwards its arguments straight
 * to that delegate. The dropdown variants also take a function that supplies the option ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Modules.Cheat
{
    public class CheatInfo
    {
        public string name;
        public string category;

        public CheatInfo(string cheatName, string category)
        {
            this.name = cheatName;
            this.category = category;
        }
    }
    
    /// <summary>
    /// Execute calls the stored delegate directly, so the method given at construction must not be
    /// null.
    /// </summary>
    public class CallMethodCheatInfo : CheatInfo
    {
        public delegate void Method();
        Method method;

        public CallMethodCheatInfo(string cheatName, string category, Method method) : base(cheatName, category)
        {
            this.method = method;
        }

        public void Execute()
        {
            method();
        }
    }

    /// <summary>
    /// Execute passes its string unchanged, for example the text typed into an input field.
    /// </summary>
    public class CallMethodParamCheatInfo : CheatInfo
    {
        public delegate void Method(string param);
        Method method;

        public CallMethodParamCheatInfo(string cheatName, string category, Method method) : base(cheatName, category)
        {
            this.method = method;
        }
        
        public void Execute(string param)
        {
            method(param);
        }
    }

    public class OptionDropdownCheatInfo : CheatInfo
    {
        public delegate void Method(string id);
        Method method;
        
        /// <summary>
        /// Called on every IdList read, so the list reflects the current ids rather than a
        /// snapshot.
        /// </summary>
        public delegate List<string> GetIdList();
        GetIdList getIdListFunc;

        public OptionDropdownCheatInfo(string cheatName, string category, GetIdList getIdListFunction, Method method) : base(cheatName, category)
        {
            this.method = method;
            getIdListFunc = getIdListFunction;
        }

        public void Execute(string id)
        {
            method(id);
        }

        public List<string> IdList
        {
            get
            {
                // Without a function, a fresh empty list is returned, so callers can iterate
                // without a null check.
                if (getIdListFunc != null)
                {
                    return getIdListFunc();
                }
            
                return new List<string>();
            }
        }
    }

    /// <summary>
    /// Same as OptionDropdownCheatInfo, except that Execute also passes an integer quantity with
    /// the chosen id.
    /// </summary>
    public class OptionDropdownQuantityCheatInfo : CheatInfo
    {
        public delegate void Method(string id, int quantity);
        Method method;
        
        public delegate List<string> GetIdList();
        GetIdList getIdListFunc;
        
        public OptionDropdownQuantityCheatInfo(string cheatName, string category, GetIdList getIdListFunction, Method method) : base(cheatName, category)
        {
            this.method = method;
            getIdListFunc = getIdListFunction;
        }

        public void Execute(string id, int quantity)
        {
            method(id, quantity);
        }

        public List<string> IdList
        {
            get
            {
                if (getIdListFunc != null)
                {
                    return getIdListFunc();
                }
            
                return new List<string>();
            }
        }
    }
}
