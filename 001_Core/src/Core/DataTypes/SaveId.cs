/*
 * Save key compared by string hash; IsValid is false for any key whose hash matches the shared
 * Invalid instance.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class SaveId : Id<SaveId>
	{
		public SaveId(string id) : base(id)
		{
		}

		private static readonly SaveId invalid = new SaveId(string.Empty);
		public static SaveId Invalid { get { return SaveId.invalid; } }
		public bool IsValid { get { return this != SaveId.invalid; } }
	}
}
