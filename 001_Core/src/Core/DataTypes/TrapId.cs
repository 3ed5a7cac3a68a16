/*
 * Trap key made from a string and compared by its hash.
 */
namespace Core.DataTypes
{
	public class TrapId : Id<TrapId>
	{
		public TrapId(string id) : base(id)
		{
		}
	}
}
