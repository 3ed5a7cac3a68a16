/*
 * Icon key compared by string hash; Invalid is one shared instance built from an empty string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class IconId : Id<IconId>
	{
		public IconId(string id) : base(id)
		{
		}

		private static readonly IconId invalid = new IconId(string.Empty);
		public static IconId Invalid { get { return IconId.invalid; } }
	}
}
