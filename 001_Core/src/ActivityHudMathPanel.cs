/*
 * Shows the math minigame's number wheel on the activity HUD and feeds the wheel's selection back
 * to the minigame. Start builds the wheel from the current MinigameMathConfig and wires its select
 * and unselect callbacks to swap the pin sprite. The move buttons push the selected part index
 * into the MinigameTypeMath before the base class handles the move.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityHudMathPanel : ActivityHudPanel
{
    [SerializeField] private Transform wheelParent;
    [SerializeField] private GameObject wheelShadow;
    [SerializeField] private Image pin;
    [SerializeField] private Sprite highlightedPin;
    [SerializeField] private Sprite regularPin;

    private Wheel wheel;

    private MinigameMathConfig config;

    protected override void Start()
    {
        base.Start();

        wheelShadow.SetActive(false);

        config = (MinigameMathConfig)minigameModule.CurrentConfig;

        GameObject wheelGO = Instantiate(config.Wheel, wheelParent);
        // Making it the first sibling puts the wheel before the other children of wheelParent, so
        // the later UI siblings draw over it.
        wheelGO.transform.SetAsFirstSibling();
        wheelGO.transform.localScale = Vector3.one;
        wheelGO.transform.localPosition = Vector3.zero;

        wheel = wheelGO.GetComponent<Wheel>();
        wheel.Init(config.DivisionAmount, OnNumberSelected, OnNumberUnselected);
    }

    public override void OnMoveForwardButtonClick()
    {
        ((MinigameTypeMath)minigameModule.CurrentMinigame).SetCurrentAmount(wheel.GetCurrentlySelectedPartIndex());
        base.OnMoveForwardButtonClick();
    }

    public override void OnMoveBackwardButtonClick()
    {
        ((MinigameTypeMath)minigameModule.CurrentMinigame).SetCurrentAmount(wheel.GetCurrentlySelectedPartIndex());
        base.OnMoveBackwardButtonClick();
    }

    private void OnNumberSelected()
    {
        pin.sprite = highlightedPin;
    }

    private void OnNumberUnselected()
    {
      pin.sprite = regularPin;
    }
}
