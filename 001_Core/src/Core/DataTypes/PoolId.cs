/*
 * Pool key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class PoolId : Id<PoolId>
	{
		public PoolId(string id) : base(id)
		{
		}
	}
}
