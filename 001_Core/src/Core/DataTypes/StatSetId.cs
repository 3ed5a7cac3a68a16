/*
 * Stat-set key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class StatSetId : Id<StatSetId>
	{
		public StatSetId(string id) : base(id)
		{
		}
	}
}
