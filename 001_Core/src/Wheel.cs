/*
 * Turns a dragged number wheel into a selected part index for the current minigame. Init divides
 * the circle into equal parts, and dragging rotates the wheel by the change in the pointer's angle
 * around its centre. On release, Update eases the wheel to the middle of its part and then selects
 * that part. While the minigame is doing an event, the wheel is locked to the selected part. The
 * minigame's event callbacks change that part's sprite and raise the select and unselect actions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Core;
using Core.DataTypes;
using Core.Interface;
using Modules.Sound;
using RSG;
using Torrotor.Framework.Diagnostics;
using Torrotor;


public class Wheel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private Image wheel;

	[SerializeField]
	private Sprite[] numbersWhite;

	[SerializeField]
	private Sprite[] numbersColored;

	[SerializeField]
	private Image[] children;

	[SerializeField]
	private float speed = 0.5f;

	[SerializeField]
	private float angleThreshold = 1f;

	private float startingZ;

	private float lastAngle;

	private float angleBetweenPart;

	private int selectedNumber = -1;

	private int currentNumber = -1;

	private bool autoDrag;

	private bool isDragging;

	private float targetAngle;

	private System.Action onNumberSelect;

	private System.Action onNumberUnselect;

	private IMinigameModule minigameModule;

	private ISoundModule soundModule;

	private SoundId wheelSound = new SoundId("MathWheel");

	/// <summary>
	/// True from OnEventStarted until OnEventDone; while it is set, settling after a drag does not
	/// select a number.
	/// </summary>
	private bool isInEvent;

	private void Start()
	{
		minigameModule = GameEngine.Module<IMinigameModule>();
		minigameModule.CurrentMinigame.OnEventStarted += OnEventStarted;
		minigameModule.CurrentMinigame.OnEventDone += OnEventDone;
		minigameModule.CurrentMinigame.OnEventStopped += OnEventStopped;
		soundModule = GameEngine.Module<ISoundModule>();
	}

	private void Update()
	{
		if (!autoDrag)
		{
			return;
		}
		Vector3 localEulerAngles = wheel.transform.localEulerAngles;
		// Moves by the fraction speed of the remaining gap each frame; with 0.5 the gap halves,
		// and the angle snaps to the target once within angleThreshold.
		localEulerAngles.z = Mathf.Lerp(wheel.transform.localEulerAngles.z, targetAngle, speed);
		if (Mathf.Abs(localEulerAngles.z - targetAngle) < angleThreshold)
		{
			localEulerAngles.z = targetAngle;
			autoDrag = false;
			if (!isInEvent)
			{
				SelectCurrentNumber();
			}
		}
		wheel.transform.localEulerAngles = localEulerAngles;
	}

	private void OnDestroy()
	{
		if (minigameModule.CurrentMinigame != null)
		{
			minigameModule.CurrentMinigame.OnEventStarted -= OnEventStarted;
			minigameModule.CurrentMinigame.OnEventDone -= OnEventDone;
			minigameModule.CurrentMinigame.OnEventStopped -= OnEventStopped;
		}
	}

	public void Init(int partAmount, System.Action onNumberSelect, System.Action onNumberUnselect)
	{
		this.onNumberSelect = onNumberSelect;
		this.onNumberUnselect = onNumberUnselect;
		// For example, 10 parts give 36 degrees each; children and numbersWhite need at least
		// partAmount entries.
		angleBetweenPart = 360f / partAmount;
		for (int i = 0; i < partAmount; i++)
		{
			children[i].sprite = numbersWhite[i];
		}
	}

	private bool IsWheelLocked()
	{
		return minigameModule.CurrentMinigame.IsDoingEvent;
	}

	private void SelectCurrentNumber()
	{
		if (onNumberSelect != null)
		{
			onNumberSelect();
		}
		selectedNumber = GetCurrentlySelectedPartIndex();
		currentNumber = selectedNumber;
		children[selectedNumber].sprite = numbersColored[selectedNumber];
	}

	private void OnEventStarted(int index)
	{
		// selectedNumber stays -1 until a number is first selected or a drag begins; until then
		// the event is ignored.
		if (selectedNumber < 0)
		{
			return;
		}
		isInEvent = true;
		children[selectedNumber].sprite = numbersColored[selectedNumber];
		if (onNumberUnselect != null)
		{
			onNumberUnselect();
		}
	}

	private void OnEventStopped()
	{
		SelectCurrentNumber();
	}

	private void OnEventDone()
	{
		if (selectedNumber >= 0)
		{
			isInEvent = false;
			children[selectedNumber].sprite = numbersWhite[selectedNumber];
			if (!isDragging && onNumberSelect != null)
			{
				onNumberSelect();
			}
		}
	}

	public int GetCurrentlySelectedPartIndex()
	{
		// localEulerAngles.z lies between 0 and 360, so with 36-degree parts an angle of 100 gives
		// part 2.
		return (int)Mathf.Floor(wheel.transform.localEulerAngles.z / angleBetweenPart);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!IsWheelLocked() && onNumberUnselect != null)
		{
			onNumberUnselect();
		}
		selectedNumber = GetCurrentlySelectedPartIndex();
		currentNumber = selectedNumber;
		if (!IsWheelLocked())
		{
			children[selectedNumber].sprite = numbersWhite[selectedNumber];
		}
		lastAngle = GetInputAngle(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		isDragging = true;
		float inputAngle = GetInputAngle(eventData);
		float angleDelta = inputAngle - lastAngle;
		Vector3 localEulerAngles = wheel.transform.localEulerAngles;
		// A wrapped delta such as -356 still gives the right rotation here, because it equals +4
		// modulo 360.
		localEulerAngles.z += angleDelta;
		if (IsWheelLocked())
		{
			float minAngle = selectedNumber * angleBetweenPart;
			float maxAngle = (selectedNumber + 1) * angleBetweenPart - 1f;
			// A delta over 300 degrees means the pointer crossed the 0/360 line; for example, 358
			// to 2 gives -356. Clamping that value would hit the opposite bound, so the wheel
			// snaps to the bound it was moving toward.
			if (Mathf.Abs(angleDelta) > 300f)
			{
				localEulerAngles.z = ((angleDelta < 0f) ? maxAngle : minAngle);
			}
			else
			{
				localEulerAngles.z = Mathf.Clamp(localEulerAngles.z, minAngle, maxAngle);
			}
		}
		wheel.transform.localEulerAngles = localEulerAngles;
		lastAngle = inputAngle;
		int currentlySelectedPartIndex = GetCurrentlySelectedPartIndex();
		if (currentNumber != currentlySelectedPartIndex)
		{
			soundModule.PlaySound(wheelSound);
			currentNumber = currentlySelectedPartIndex;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;
		// Targets the centre of the part under the current angle. For example, z of 100 with
		// 36-degree parts gives 2 * 36 + 18 = 90.
		targetAngle = Mathf.Floor(wheel.transform.localEulerAngles.z / angleBetweenPart) * angleBetweenPart + angleBetweenPart * 0.5f;
		autoDrag = true;
	}

	private float GetInputAngle(PointerEventData eventData)
	{
		// Vector2.Angle is unsigned, so angles below the centre are mirrored to give 0 to 360
		// counterclockwise from the right; for example, straight down gives 270.
		Vector2 offset = eventData.position - (Vector2)wheel.transform.position;
		float angle = Vector2.Angle(offset, Vector2.right);
		if (offset.y < 0f)
		{
			angle = 360f - angle;
		}
		return angle;
	}
}
