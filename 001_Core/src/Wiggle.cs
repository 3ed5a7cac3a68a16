/*
 * Coroutine that rocks a Transform around its local z angle, restores the starting angle and then
 * calls an optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Wiggle
{
	public static IEnumerator StartWiggle(Transform transform, Action callback = null, int defaultAmountOfWiggle = 3, float speed = 0.1f, float angleDelta = 15.0f)
	{
		// A null transform at the start ends the coroutine without calling callback.
		if (transform == null)
		{
			yield break;
		}
		
		float startingAngle = transform.localEulerAngles.z;

		Vector3 angle = transform.localEulerAngles;

		float direction = 1;

		float toAngle = 0;
		int amountOfWiggle = defaultAmountOfWiggle;

		// float.MinValue makes t exceed 1 on the first step, so the first swing starts at once.
		float timeStart = float.MinValue;
		while (transform != null && amountOfWiggle > 0)
		{
			float t = (Time.time - timeStart) / speed;
			if( t > 1.0f )
			{
				// Each swing lasts speed seconds and decrements the count at its start, so the
				// default 3 gives two swings, to -15 then +15 degrees, before the loop exits.
				amountOfWiggle--;
				direction *= -1.0f;
				toAngle = startingAngle + direction * angleDelta;
				timeStart = Time.time;
			}
			else if( t < 0.5 )
			{
				angle.z = Mathf.Lerp( startingAngle , toAngle, t * 2 );
				transform.localEulerAngles = angle;
			}
			else
			{
				angle.z = Mathf.Lerp( toAngle , startingAngle, (t - 0.5f) * 2 );
				transform.localEulerAngles = angle;
			}
			yield return null;
		}


		// reset angle
		angle.z = startingAngle;
		if (transform != null)
		{
			transform.localEulerAngles = angle;
		}

		if (callback != null)
		{
			callback();
		}
	}
}
