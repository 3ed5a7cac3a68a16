/*
 * Shows vfxObject for duration seconds on each press while IsInteractable is true; the object
 * starts hidden from Awake.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.EventSystems;

// USED TO TRIGGER A VFX ON A BUTTON ON PRESS DOWN
public class ButtonVfx : MonoBehaviour, IPointerDownHandler
{
	[SerializeField] private GameObject vfxObject;
	[SerializeField] private float duration;

	private Coroutine routine;

	private bool isInteractable = true;
	public bool IsInteractable { get { return this.isInteractable; } set { this.isInteractable = value; } }

	public void Awake()
	{
        vfxObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		if (!IsInteractable)
		{
			return;
		}

        // A press during an active display stops the old coroutine and hides the object, so the
        // new display restarts the full duration instead of overlapping.
        if (routine != null)
        {
            StopCoroutine(routine);
            vfxObject.SetActive(false);
        }
        routine = StartCoroutine(DisplayVfx());
    }

    private IEnumerator DisplayVfx()
    {
        vfxObject.SetActive(true);
        yield return new WaitForSeconds(duration);
        vfxObject.SetActive(false);
        routine = null;
    }
}
