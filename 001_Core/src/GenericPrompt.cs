/*
 * A configurable popup with a title, a message, an icon and one or two buttons.
 * GenericPromptViewInfo holds the settings and callbacks. Initialize_Internal reads it and Init
 * translates the texts, picks the icon and wires the buttons. In one-button mode, both the close
 * button and the background accept; in two-button mode, accept accepts, while reject and the
 * background reject. Each handler closes the view, plays the outro, then runs its callback.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Modules.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.Interface;

public class GenericPromptViewInfo : IViewInfo
{
    string title;
    string message;
    GenericPrompt.PopupType type;
    bool use2Buttons;
    bool scrollable;

    Action callbackAcceptButton;
    Action callbackRejectButton;

    /// <summary>
    /// Defaults give a one-button, scrollable warning popup with no callbacks.
    /// </summary>
    public GenericPromptViewInfo(string title, string message = "", bool use2Buttons = false, bool scrollable = true, GenericPrompt.PopupType type = GenericPrompt.PopupType.Warning, Action callbackAcceptButton = null, Action callbackRejectButton = null)
    {
        this.title = title;
        this.message = message;
        this.use2Buttons = use2Buttons;
        this.scrollable = scrollable;
        this.type = type;

        this.callbackAcceptButton = callbackAcceptButton;
        this.callbackRejectButton = callbackRejectButton;
    }

    public string Title
    {
        get { return title; }
    }

    public string Message
    {
        get { return message; }
    }

    public bool Use2Buttons
    {
        get { return use2Buttons; }
    }

    public bool Scrollable
    {
        get { return scrollable; }
    }

    public GenericPrompt.PopupType Type
    {
        get { return type; }
    }

    public Action CallbackAcceptButton
    {
        get { return callbackAcceptButton; }
    }

    public Action CallbackRejectButton
    {
        get { return callbackRejectButton; }
    }
}

public class GenericPrompt : View
{
    public enum PopupType
    {
        Warning = 0, Help = 1,
    };

    [SerializeField] ButtonDown buttonClose = default;
    [SerializeField] ButtonDown buttonAccept = default;
    [SerializeField] ButtonDown buttonReject = default;
    [SerializeField] ButtonDown buttonBackground = default;

    [SerializeField] TextMeshProUGUI titleTxt = default;
    [SerializeField] TextMeshProUGUI messageTxt = default;

    [SerializeField] GameObject helpIcon = default;
    [SerializeField] GameObject warningIcon = default;

    [SerializeField] ScrollRect scrollView = default;

    GenericPromptViewInfo info;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        info = ViewInfo as GenericPromptViewInfo;

        if (info != null)
        {
            Init();
        }

        yield return null;
    }

    public override bool Back()
    {
        // Back acts as reject in two-button mode and as accept otherwise, so the matching callback
        // runs as it would on a tap.
        if (info.Use2Buttons)
        {
            OnButtonRejectClick();
        }
        else
        {
            OnButtonAcceptClick();
        }

        return true;
    }

    public void Init()
    {
        string title = LocalizationManager.GetTermTranslation(info.Title, true);
        // If the term has no translation, the text is shown as given, so callers may pass plain
        // text or a term key.
        if (string.IsNullOrEmpty(title)) { title = info.Title; }
        titleTxt.text = title;

        string msg = LocalizationManager.GetTermTranslation(info.Message, true);
        if (string.IsNullOrEmpty(msg)) { msg = info.Message; }
        messageTxt.text = msg;


        // Both icons are set explicitly for the two defined types.
        if (info.Type == PopupType.Help)
        {
            helpIcon.SetActive(true);
            warningIcon.SetActive(false);
        }
        else if (info.Type == PopupType.Warning)
        {
            helpIcon.SetActive(false);
            warningIcon.SetActive(true);
        }


        // The close button exists only in one-button mode; accept and reject exist only in
        // two-button mode.
        buttonClose.gameObject.SetActive(!info.Use2Buttons);
        buttonAccept.gameObject.SetActive(info.Use2Buttons);
        buttonReject.gameObject.SetActive(info.Use2Buttons);

        if (info.Use2Buttons)
        {
            // Listeners are cleared before adding, so calling Init again does not stack handlers
            // and run a callback twice.
            buttonAccept.OnDownEvent.RemoveAllListeners();
            buttonAccept.OnDownEvent.AddListener(OnButtonAcceptClick);

            buttonReject.OnDownEvent.RemoveAllListeners();
            buttonReject.OnDownEvent.AddListener(OnButtonRejectClick);

            buttonBackground.OnDownEvent.RemoveAllListeners();
            buttonBackground.OnDownEvent.AddListener(OnButtonRejectClick);
        }
        else
        {
            buttonClose.OnDownEvent.RemoveAllListeners();
            buttonClose.OnDownEvent.AddListener(OnButtonAcceptClick);


            buttonBackground.OnDownEvent.RemoveAllListeners();
            buttonBackground.OnDownEvent.AddListener(OnButtonAcceptClick);

        }

        scrollView.vertical = info.Scrollable;
        // A value of 1 scrolls the message to its top.
        scrollView.verticalNormalizedPosition = 1f;
    }



    void OnButtonAcceptClick()
    {
        // Closing is requested first, then the outro runs on this component, and only then does
        // the callback run.
        GameEngine.Module<IUIModule>().CloseView(typeof(GenericPrompt));



        StartCoroutine(Outro("Outro"));

        // A null callback skips this step; the popup still closes.
        if (info.CallbackAcceptButton != null)
        {
            info.CallbackAcceptButton();
        }
    }

    void OnButtonRejectClick()
    {
        GameEngine.Module<IUIModule>().CloseView(typeof(GenericPrompt));
        StartCoroutine(Outro("Outro"));

        if (info.CallbackRejectButton != null)
        {
            info.CallbackRejectButton();
        }
    }
}
