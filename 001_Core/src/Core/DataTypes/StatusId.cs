/*
 * Status key made from a string and compared by its hash.
 */
namespace Core.DataTypes
{
	public class StatusId : Id<StatusId>
	{
		public StatusId(string id) : base(id)
		{
		}
	}
}
