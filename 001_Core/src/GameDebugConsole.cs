using System.Collections;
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

    private IEnumerator ResetCanBeActivated()
    {
        // Real time, so a console that paused the game can still be closed and opened again.
        yield return new WaitForSecondsRealtime(1.0f);
        canBeActivated = canActivate = true;
    }

    public void ActivateConsole()
    {
        // The base console's own keys wait too, so one press toggles the console once.
        canBeActivated = canActivate = false;
        HideStackTrace = true;
        StartCoroutine(ResetCanBeActivated());
        Activate();
    }
}
