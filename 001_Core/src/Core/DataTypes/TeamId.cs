/*
 * Team key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class TeamId : Id<TeamId>
	{
		public TeamId(string id) : base(id)
		{
		}
	}
}
