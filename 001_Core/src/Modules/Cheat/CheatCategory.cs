/*
 * Named group of cheats; the id is fixed at construction, while CheatModule fills the cheats list.
 */
using System.Collections.Generic;

namespace Modules.Cheat
{
    public class CheatCategory
    {
        private string id;
        public List<CheatInfo> cheats = new List<CheatInfo>();

        public CheatCategory(string id)
        {
            this.id = id;
        }

        public string Id => id;
    }
}
