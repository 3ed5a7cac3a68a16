/*
 * Spell-card key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class SpellCardId : Id<SpellCardId>
	{
		public SpellCardId(string id) : base(id)
		{
		}
	}
}
