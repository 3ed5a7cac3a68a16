/*
 * Objective key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class ObjectiveId : Id<ObjectiveId>
	{
		public ObjectiveId(string id) : base(id)
		{
		}
	}
}
