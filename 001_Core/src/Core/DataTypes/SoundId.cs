/*
 * Sound key compared by string hash; IsValid is false for any key whose hash matches the shared
 * Invalid instance.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class SoundId : Id<SoundId>
	{
		public SoundId(string id) : base(id)
		{
		}

		private static readonly SoundId invalid = new SoundId(string.Empty);
		public static SoundId Invalid { get { return SoundId.invalid; } }
		public bool IsValid { get { return this != SoundId.invalid; } }
	}
}
