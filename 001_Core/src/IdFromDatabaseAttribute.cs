/*
 * PropertyAttribute carrying a Type, as ButtonSfx applies it with SoundId.
 */
using System;

public class IdFromDatabaseAttribute : UnityEngine.PropertyAttribute
{
	public Type propType;

	public IdFromDatabaseAttribute(System.Type aType)
	{
		propType = aType;
	}
}
