/*
 * Input-action key compared by string hash, with one shared Invalid instance made from the empty
 * string.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class InputActionId : Id<InputActionId>
	{
		public InputActionId(string id) : base(id)
		{
		}

		private static readonly InputActionId invalid = new InputActionId(string.Empty);
		public static InputActionId Invalid { get { return InputActionId.invalid; } }
	}
}
