/*
 * Typed attack-spell key built from a string or a stored hash; IsValid is false for any key
 * hashing like the empty string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class AttackSpellId : Id<AttackSpellId>
	{
		public AttackSpellId(string id) : base(id)
		{
		}

		public AttackSpellId(int hash) : base(hash)
		{
		}

		private static readonly AttackSpellId invalid = new AttackSpellId(string.Empty);
		public static AttackSpellId Invalid { get { return AttackSpellId.invalid; } }
		public bool IsValid { get { return this != AttackSpellId.invalid; } }
	}
}
