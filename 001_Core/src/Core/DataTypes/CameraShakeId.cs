/*
 * Camera-shake key made from a string and compared by its hash.
 */
using System;

namespace Core.DataTypes
{
	[Serializable]
	public class CameraShakeId : Id<CameraShakeId>
	{
		public CameraShakeId(string id) : base(id)
		{
		}
	}
}
