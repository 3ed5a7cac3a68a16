/*
 * Quest key compared by string hash; IsValid is false for any key whose hash matches the shared
 * Invalid instance.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class QuestId : Id<QuestId>
	{
		public QuestId(string id) : base(id)
		{
		}

		private static readonly QuestId invalid = new QuestId(string.Empty);
		public static QuestId Invalid { get { return QuestId.invalid; } }
		public bool IsValid { get { return this != QuestId.invalid; } }
	}
}
