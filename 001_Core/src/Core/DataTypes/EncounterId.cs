/*
 * Encounter key compared by string hash, with one shared Invalid instance made from the empty
 * string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class EncounterId : Id<EncounterId>
	{
		public EncounterId(string id) : base(id)
		{
		}

		private static readonly EncounterId invalid = new EncounterId(string.Empty);
		public static EncounterId Invalid { get { return EncounterId.invalid; } }
	}
}
