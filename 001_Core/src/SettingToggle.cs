using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingToggle : MonoBehaviour
{
	[SerializeField] private Animator animator;

	/// <summary>
	/// Sets the toggle state and triggers animation with the appropriate transitions
	/// </summary>
	/// <param name="on">True = turn on / False = turn off</param>
	/// <param name="animate">Should the toggle trigger an animation</param>
	public void SetToggle(bool on, bool animate = true)
	{
		// The triggers fire only from the opposite tagged state on layer 0, which avoids queuing a
		// trigger twice.
		if (animate)
		{
			if (on && IsOffState())
			{
				animator.SetTrigger("On");
			}
			else if(!on && IsOnState())
			{
				animator.SetTrigger("Off");
			}
		}
		else if (on)
		{
			animator.SetTrigger("ForceOn");
		}
	}

	private bool IsOnState()
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsTag("ToggleOn");
    }

	private bool IsOffState()
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsTag("ToggleOff");
	}
}
