/*
 * Key compared by its string's hash; IsValid is false for any key whose hash matches the shared
 * Invalid instance.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class GenericId : Id<GenericId>
	{
		public GenericId(string id) : base(id)
		{
		}

		private static readonly GenericId invalid = new GenericId(string.Empty);
		public static GenericId Invalid { get { return GenericId.invalid; } }
		public bool IsValid { get { return this != GenericId.invalid; } }
	}
}
