/*
 * Teacher view reached through HomeScreen's parental gate. It opens warning or help prompts, the
 * external teacher guide and the legal menu, and toggles the saved content choice. The back button
 * first restores HomeScreen's hidden canvas, then closes this view. UpdateChineseContentButton
 * shows the single button child that matches the saved choice.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Interface;
using Modules.UI;
using TMPro;
using UnityEngine;

public class TeacherScreen : View
{
    /// <summary>
    /// Values serve as indices into chineseContent: On is 0 and Off is 1.
    /// </summary>
    private enum ChineseContentState
    {
        On = 0,
        Off,
    }

    [SerializeField] private GameObject[] chineseContent;
    [SerializeField] private TextMeshProUGUI versionTxt;

    /// <summary>
    /// Both modules are set in Initialize_Internal, and every click handler reads uiModule.
    /// </summary>
    private IUIModule uiModule;
    private ISaveModule saveModule;
    
    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);
        saveModule = GameEngine.Module<ISaveModule>();
        uiModule = GameEngine.Module<IUIModule>();
        UpdateChineseContentButton();
        
        versionTxt.text = string.Format("Version: {0}", Application.version);

        TeacherScreenViewInfo info = ViewInfo as TeacherScreenViewInfo;
        if (info != null)
        {
        }

        yield return null;
    }

    public override bool Back()
    {
        OnClickBackButton();
        return true;
    }

    /// <summary>
    /// HomeScreen hid its canvas before the gate, so it must be revealed before this view closes,
    /// or the home screen stays invisible.
    /// </summary>
    public void OnClickBackButton()
    {
        if (uiModule.IsTransitioning())
        {
            return;
        }

        HomeScreen homeScreen = uiModule.GetView<HomeScreen>();
        if(homeScreen != null)
        {
            homeScreen.ShowHomeScreen();
        }
        uiModule.CloseView(typeof(TeacherScreen));
    }

    /// <summary>
    /// Shows a warning prompt and passes OnPopupClose as its callback, which logs a visit and opens
    /// the external guide.
    /// </summary>
    public void OnClickTeacherGuide()
    {
        if (uiModule.IsTransitioning())
        {
            return;
        }

        Dictionary<string, string> teacherGuideButtonClick = new Dictionary<string, string>
        {
            {"Action", "ClickTeacherGuide"}
        };
        AnalyticsManager.Instance.TrackCustom("TeacherScreen", teacherGuideButtonClick);
        uiModule.ShowView(typeof(GenericPrompt), EViewLayer.Prompt,
            new GenericPromptViewInfo("Text Strings/TeacherScreen/LeavingApp/titleID",
                                      "Text Strings/TeacherScreen/LeavingApp/txtID", true,
                                      false, GenericPrompt.PopupType.Warning, OnPopupClose));
    }

    private void OnPopupClose()
    {
        Dictionary<string, string> teacherGuideButtonClick = new Dictionary<string, string>
        {
            {"Action", "VisitTeacherGuide"}
        };

        AnalyticsManager.Instance.TrackCustom("TeacherScreen", teacherGuideButtonClick);
        Application.OpenURL("https://teacher-guide.example/v1/support");
    }

    /// <summary>
    /// Help prompt with no callback; the flags differ from the teacher guide prompt.
    /// </summary>
    public void OnClickHowToBlockHomeButton()
    {
        if (uiModule.IsTransitioning())
        {
            return;
        }
        Dictionary<string, string> blockHomeButtonClick = new Dictionary<string, string>
        {
            {"Action", "ClickBlockHomeButton"}
        };
        AnalyticsManager.Instance.TrackCustom("TeacherScreen", blockHomeButtonClick);
        uiModule.ShowView(typeof(GenericPrompt), EViewLayer.Prompt,
            new GenericPromptViewInfo("Text Strings/TeacherScreen/GuidedAccess/titleID",
                                      "Text Strings/TeacherScreen/GuidedAccess/txtID", false, true,
                                      GenericPrompt.PopupType.Help));
    }

    public void OnClickTermsOfUseButton()
    {
        if (uiModule.IsTransitioning())
        {
            return;
        }
        AnalyticsManager.Instance.TrackState("TermsOfUseScreen");
        // The screen is hidden while the legal menu is open and revealed when the menu closes. The
        // handler is removed before it is added so that repeated clicks do not subscribe it more
        // than once, and it removes itself once it has run.
        uiModule.HideView(typeof(TeacherScreen));
        LegoRoot.Instance.integrationHubUIService.WindowClosed -= IntegrationHubUiServiceOnWindowClosed;
        LegoRoot.Instance.integrationHubUIService.WindowClosed += IntegrationHubUiServiceOnWindowClosed;
        LegoRoot.Instance.integrationHubUIService.OpenLegalMenu();
    }

    /// <summary>
    /// Runs once per opening of the legal menu: it unsubscribes itself, then reveals this view.
    /// </summary>
    private void IntegrationHubUiServiceOnWindowClosed()
    {
        LegoRoot.Instance.integrationHubUIService.WindowClosed -= IntegrationHubUiServiceOnWindowClosed;
        uiModule.RevealView(typeof(TeacherScreen));
    }

    /// <summary>
    /// Flips the saved flag, notifies listeners through OnChangeChineseContent, logs "TwoTigers"
    /// when the flag is on and "BrotherJohn" when off, then refreshes the button.
    /// </summary>
    public void OnClickToggleChineseContent()
    {
        if (uiModule.IsTransitioning())
        {
            return;
        }

        saveModule.ChineseContent = !saveModule.ChineseContent;
        GameEngine.OnChangeChineseContent?.Invoke();
        
        Dictionary<string, string> toggleContent = new Dictionary<string, string>
        {
            {"Content", saveModule.ChineseContent ? "TwoTigers" : "BrotherJohn"}
        };
        AnalyticsManager.Instance.TrackCustom("Toggle Content", toggleContent);
        UpdateChineseContentButton();
    }
    
    /// <summary>
    /// All entries are deactivated first, then one is activated. A saved true selects index 1 (Off)
    /// and false selects index 0 (On); the length and null checks allow a shorter array or empty
    /// slots.
    /// </summary>
    private void UpdateChineseContentButton()
    {
        //For Designer that forgot to turn off game objects
        foreach (GameObject o in chineseContent)
        {
            if (o != null)
            {
                o.SetActive(false);
            }
        }

        //Toggle button
        int currentIndex = saveModule.ChineseContent ? (int)ChineseContentState.Off : (int)ChineseContentState.On;
        if (chineseContent.Length > currentIndex && chineseContent[currentIndex] != null)
        {
            chineseContent[currentIndex].SetActive(true);
        }
    }
}

public class TeacherScreenViewInfo : IViewInfo
{
}
