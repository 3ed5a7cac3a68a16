/*
 * Stat-modifier key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class StatModifierId : Id<StatModifierId>
	{
		public StatModifierId(string id) : base(id)
		{
		}
	}
}
