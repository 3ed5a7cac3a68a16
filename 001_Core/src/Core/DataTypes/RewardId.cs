/*
 * Reward key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class RewardId : Id<RewardId>
	{
		public RewardId(string id) : base(id)
		{
		}
	}
}
