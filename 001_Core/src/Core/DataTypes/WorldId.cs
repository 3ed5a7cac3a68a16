using System;

namespace Core.DataTypes
{
	[Serializable]
	public class WorldId : Id<WorldId>
	{
		public WorldId(string id) : base(id)
		{
		}
	}
}
