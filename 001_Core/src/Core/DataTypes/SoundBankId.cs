/*
 * Sound-bank key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class SoundBankId : Id<SoundBankId>
	{
		public SoundBankId(string id) : base(id)
		{
		}
	}
}
