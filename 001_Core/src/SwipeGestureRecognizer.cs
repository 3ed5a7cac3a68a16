/*
 * Invokes every configured callback whose direction matches the dominant axis of a completed drag
 * on this UI element.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.EventSystems;

using UnityEngine.Events;

// USED TO TRIGGER EVENT WHEN USER SWIPES ON AN UI ELEMENT
public class SwipeGestureRecognizer : MonoBehaviour, IDragHandler, IEndDragHandler
{
	private enum SwipeDirection
	{
		Up,
		Down,
		Right,
		Left,
	}

	[Serializable]
	private class SwipeCompleteCallback
	{
		public UnityEvent action;
		public SwipeDirection swipeDirection = SwipeDirection.Down;
	}

	[SerializeField]
	private List<SwipeCompleteCallback> onSwipeCompleteCallbacks = new List<SwipeCompleteCallback>();
	
	/// <summary>
	/// This method is empty but needed: the event system sends end-drag only to the object it
	/// picked as drag handler, found through IDragHandler.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Normalizing does not change which axis dominates or the signs, so it has no effect on
		// the chosen direction.
		Vector3 dragVector = eventData.position - eventData.pressPosition;
		dragVector = dragVector.normalized;
		
		var swipeDirection = GetSwipeDirection(dragVector);
		
		foreach(var swipeCallback in onSwipeCompleteCallbacks)
		{
			if(swipeCallback.swipeDirection == swipeDirection)
			{
				swipeCallback.action.Invoke();
			}
		}
	}
	
	private SwipeDirection GetSwipeDirection(Vector3 dragVector)
	{
		SwipeDirection direction;
		// Ties go to the vertical axis. A drag of (30,-40) has |x| < |y| and y < 0, giving Down,
		// and a zero-length drag also gives Down.
		if(Mathf.Abs(dragVector.x) > Mathf.Abs(dragVector.y))
		{
			direction = dragVector.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
		}
		else
		{
			direction = dragVector.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
		}
		return direction;
	}
}
