/*
 * Inventory key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class InventoryId : Id<InventoryId>
	{
		public InventoryId(string id) : base(id)
		{
		}
	}
}
