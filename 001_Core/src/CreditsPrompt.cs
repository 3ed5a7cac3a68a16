/*
 * Scrolls the credits automatically after a delay and gives way to the player's dragging. For the
 * first three seconds the view is held at the top; after that, verticalPosition falls by speed per
 * second. A drag stops auto-scrolling, and releasing restarts the three-second wait before
 * scrolling resumes from where the player left it. Escape closes the prompt unless a GenericPrompt
 * is open.
 */
using System.Collections;
using System.Collections.Generic;

using Core.Interface;

using Modules.UI;

using UnityEngine;
using UnityEngine.UI;

public class CreditsPrompt : View {
    [SerializeField]
    private ScrollRect scrollView;

    private bool autoScroll;

    private float timer;

    [SerializeField]
    private float speed = 1f;

    private float verticalPosition = 1;

    /// <summary>
    /// True only until auto-scroll first starts or a drag happens; while it is set, the view is
    /// pinned at the top.
    /// </summary>
    private bool forceScrollPosition = true;
    
    protected override IEnumerator Initialize_Internal()
    {
        verticalPosition = 1;
        scrollView.verticalNormalizedPosition = Mathf.Clamp01(verticalPosition);
        timer = 0;
        CreditsPromptViewInfo info = ViewInfo as CreditsPromptViewInfo;
        if(info != null) {
        }

        yield return null;
    }

    protected override void Update_Internal()
    {
        if(autoScroll) {
            scrollView.verticalNormalizedPosition = Mathf.Clamp01(verticalPosition);
            verticalPosition -= Time.deltaTime * speed;
        } else {
            timer += Time.deltaTime;
            if(timer >= 3) {
                autoScroll = true;
                forceScrollPosition = false;
                // Auto-scroll continues from the current scroll position, so after a drag it does
                // not jump back.
                verticalPosition = scrollView.verticalNormalizedPosition;
            }

            if(forceScrollPosition) {
                verticalPosition = 1;
                scrollView.verticalNormalizedPosition = Mathf.Clamp01(verticalPosition);
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
            IUIModule uiModule = GameEngine.Module<IUIModule>();          
          
            // Only proceed at close if no prompt is on (like the connection manual)
            if(uiModule.GetView<GenericPrompt>() == null) {
                OnClickNext();
            }
        }
    }

    public void OnClickNext()
    {
        GameEngine.Module<IUIModule>().CloseView(typeof(CreditsPrompt));
    }

    public void ScrollRectOnBeginDrag()
    {
        // float.MinValue keeps timer far below 3 for the whole drag, so auto-scroll cannot restart
        // mid-drag.
        timer = float.MinValue;
        autoScroll = false;
        forceScrollPosition = false;
    }

    public void ScrollRectOnEndDrag()
    {
        timer = 0;
        autoScroll = false;
        forceScrollPosition = false;
    }
}
