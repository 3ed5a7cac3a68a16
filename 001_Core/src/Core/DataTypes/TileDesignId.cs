/*
 * Tile-design key compared by string hash; IsValid is false for any key whose hash matches the
 * shared Invalid instance built from an empty string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class TileDesignId : Id<TileDesignId>
	{
		public TileDesignId(string id) : base(id)
		{
		}

		private static readonly TileDesignId invalid = new TileDesignId(string.Empty);
		public static TileDesignId Invalid { get { return TileDesignId.invalid; } }
		public bool IsValid { get { return this != TileDesignId.invalid; } }
	}
}
