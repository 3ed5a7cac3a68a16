/*
 * Button subclass that reacts to a left-button press outside a UI transition. It starts an
 * optional wiggle and invokes its own onDownEvent a quarter second later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Core.Interface;
using System.Collections;

// ONLY CALL OnDown EVENT INSTEAD OF ONCLICK
[AddComponentMenu("UI/ButtonDown")]
public class ButtonDown : Button 
{
	[Serializable]
	public class ButtonDownEvent : UnityEvent
	{
	}

	[SerializeField] private bool wiggleOnClick = true;
	[SerializeField] private ButtonDownEvent onDownEvent = new ButtonDownEvent();

	private Coroutine wiggleCoroutine;

	protected ButtonDown()
	{}

	public ButtonDownEvent OnDownEvent
	{
		get { return onDownEvent; }
		set { onDownEvent = value; }
	}

	private IUIModule uiModule;

	protected override void Awake() {
		base.Awake();
		uiModule = GameEngine.Module<IUIModule>();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		// base runs first, so Selectable's own press handling happens even when the press is
		// ignored here during a UI transition.
		if (eventData.button != PointerEventData.InputButton.Left || (uiModule != null && uiModule.IsTransitioning()))
			return;
		
		// Only OnWiggleOver clears wiggleCoroutine, so a press during a wiggle skips the wiggle
		// but still schedules another delayed invoke.
		if(wiggleOnClick && wiggleCoroutine == null)
			wiggleCoroutine = GameEngine.CoroutineRunner(Wiggle.StartWiggle(transform, OnWiggleOver));
		StartCoroutine(DelayedInvoke());
	}

	private void OnWiggleOver()
	{
		wiggleCoroutine = null;
	}

	IEnumerator DelayedInvoke()
	{
		yield return new WaitForSeconds(0.25f);
		onDownEvent.Invoke();
	}
}
