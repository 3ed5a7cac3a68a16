/*
 * Status-data key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
  	[Serializable]
	public class StatusDataId : Id<StatusDataId>
	{
		public StatusDataId(string id) : base(id)
		{
		}
	}
}
