/*
 * Monster key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class MonsterId : Id<MonsterId>
	{
		public MonsterId(string id) : base(id)
		{
		}
	}
}
