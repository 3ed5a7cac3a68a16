/*
 * Entity key compared by string hash; Invalid is one shared instance built from an empty string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class EntityId : Id<EntityId>
	{
		public EntityId(string id) : base(id)
		{
		}

		private static readonly EntityId invalid = new EntityId(string.Empty);
		public static EntityId Invalid { get { return EntityId.invalid; } }
	}
}
