/*
 * Input-set key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class InputSetId : Id<InputSetId>
	{
		public InputSetId(string id) : base(id)
		{
		}
	}
}
