using AlleTo.DebugConsole;

using UnityEngine;

public class GameDebugConsole : DebugConsole
{
    [SerializeField] private KeyCode key    = KeyCode.D;
    [SerializeField] private KeyCode altKey = KeyCode.LeftShift;

    private bool canBeActivated = true;

    private void OnEnable()
    {
#if UNITY_IOS && !UNITY_EDITOR

        bool isValidOs = UnityEngine.iOS.Device.systemVersion.StartsWith("10", System.StringComparison.Ordinal);

        if(isValidOs)
        {
            Destroy(this.gameObject);
        }
#endif
    }

    protected override void Update()
    {
        if (canBeActivated)
        {
            if ((Input.GetKey(key) && Input.GetKey(altKey)) || Input.touches.Length >= 4)
            {
                ActivateConsole();
            }
        }
        base.Update();
    }

    private void ResetCanBeActivated()
    {
        canBeActivated = canActivate = true;
    }

    public void ActivateConsole()
    {
        // The base console's own keys wait too, so one press toggles the console once.
        canBeActivated = canActivate = false;
        HideStackTrace = true;
        Invoke("ResetCanBeActivated", 1.0f);
        Activate();
    }
}
