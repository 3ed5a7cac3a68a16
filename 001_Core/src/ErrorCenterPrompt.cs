/*
 * Shows an error title and message. ErrorCentrePromptViewInfo carries translated texts from
 * ErrorCenterButton; Initialize_Internal copies them into the labels. RefreshError lets the button
 * replace them while the prompt stays open, and Back and exit both close it through the UI module.
 */
using I2.Loc;
using System.Collections;
using TMPro;
using Modules.UI;
using UnityEngine;
using Core.Interface;

public class ErrorCentrePromptViewInfo : IViewInfo
{
    public string title;
    public string message;

    public ErrorCentrePromptViewInfo(string title, string message)
    {
        this.title = title;
        this.message = message;
    }
}

public class ErrorCenterPrompt : View
{

    [SerializeField] TextMeshProUGUI alertTitle = default;
    [SerializeField] TextMeshProUGUI alertMessage = default;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        // Without a matching info, the labels keep whatever text the prefab holds.
        ErrorCentrePromptViewInfo info = ViewInfo as ErrorCentrePromptViewInfo;

        if (info != null)
        {
            RefreshError(info.title, info.message);
        }

        yield return null;
    }

    public void RefreshError(string title, string message)
    {
        // The texts are set as given, with no translation here.
        alertTitle.text = title;        
        alertMessage.text = message;
    }

    public override bool Back()
    {
        OnClickExit();
        return true;
    }

    public void OnClickExit()
    {
        GameEngine.Module<IUIModule>().CloseView(typeof(ErrorCenterPrompt));
    }
}
