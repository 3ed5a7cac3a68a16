/*
 * Item key compared by string hash; IsValid is false for any key whose hash matches the shared
 * Invalid instance.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class ItemId : Id<ItemId>
	{
		public ItemId(string id) : base(id)
		{
		}

		private static readonly ItemId invalid = new ItemId(string.Empty);
		public static ItemId Invalid { get { return ItemId.invalid; } }
		public bool IsValid { get { return this != ItemId.invalid; } }
	}
}
