/*
 * Settings popup that shows the app version and toggles sound effects. The toggle is read from the
 * save module on each Intro, and each click saves the new value, mutes or restores Sfx, and logs
 * analytics.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Interface;
using Modules.Sound;
using Modules.UI;
using TMPro;
using UnityEngine;

public class SettingsPrompt : View
{
    [SerializeField] private TextMeshProUGUI versionTxt;
    [SerializeField] private SettingToggle soundToggle;

    private bool isSoundOn;

    protected override IEnumerator Initialize_Internal()
    {
        
        // For example, version "1.2" with revision 345 gives "v.1.2[r.345]".
        versionTxt.text = string.Format("v.{0}[r.{1}]", Application.version, VersionUtil.Revision);

        SettingsPromptViewInfo info = ViewInfo as SettingsPromptViewInfo;
        if (info != null)
        {
        }

        yield return null;
    }

    public override IEnumerator Intro(string trigger = "Intro")
    {
        // Read on every Intro, so the toggle matches the saved setting each time the popup opens.
        isSoundOn = GameEngine.Module<ISaveModule>().SoundOn;
        soundToggle.SetToggle(isSoundOn, false);
        
        yield return base.Intro(trigger);
    }

    /// <summary>
    /// The back key closes the popup the same way Confirm does.
    /// </summary>
    public override bool Back()
    {
        OnClickConfirm();
        return true;
    }

    public void OnClickToggleSound()
    {
        isSoundOn = !isSoundOn;
        
        GameEngine.Module<ISaveModule>().SoundOn = isSoundOn;
        // Only the Sfx group is scaled, to 100 when on and 0 when off; the UpdatePlayingSounds
        // call applies it to sounds already playing.
        GameEngine.Module<ISoundModule>().SetVolumeModifier(ESoundType.Sfx, isSoundOn ? 100 : 0);
        GameEngine.Module<ISoundModule>().UpdatePlayingSounds();
        soundToggle.SetToggle(isSoundOn, true);
        Dictionary<string, string> toggleSound = new Dictionary<string, string>
        {
            {"Sounds", isSoundOn ? "On" : "Off"}
        };
        AnalyticsManager.Instance.TrackCustom("Settings", toggleSound);
    }
    
    public void OnClickConfirm()
    {
        GameEngine.Module<IUIModule>().CloseView(typeof(SettingsPrompt));
    }
}

public class SettingsPromptViewInfo : IViewInfo
{
}
