/*
 * Keeps the screen awake while a timer runs, and returns sleep to the system setting after a
 * stretch with no key press or touch. LockSleepTimeout starts the timer only if it is not already
 * running, so a second call keeps the first timeout. UnlockSleepTimeout ends it at once.
 */
using UnityEngine;

public class ScreenSleepTimeoutManager : MonoBehaviour
{
    private bool isTimerRunning;
    private float timer;
    private float inactivityTimer;
    public string DebugInfo { get { return string.Format("{0} - Timer {1} / {2}", Screen.sleepTimeout.ToString(), timer, inactivityTimer); } }

    public void LockSleepTimeout(float inactivityTimer)
    {
        if (!isTimerRunning)
        {
            this.inactivityTimer = inactivityTimer;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            timer = 0;
            isTimerRunning = true;
        }
    }

    public void UnlockSleepTimeout()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        isTimerRunning = false;
        timer = 0;
    }

    private void Update()
    {
        if (isTimerRunning)
        {
            // A new key press or any touch this frame restarts the count. Example: with a 30
            // second limit, 30 idle seconds unlock.
            if (Input.anyKeyDown || Input.touches.Length > 0)
            {
                timer = 0;
            }

            timer += Time.deltaTime;

            if (timer >= inactivityTimer)
            {
                UnlockSleepTimeout();
            }
        }
    }
}
