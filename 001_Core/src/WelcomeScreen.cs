/*
 * First-launch welcome popup opened by HomeScreen while FirstTime is set. Closing clears that
 * flag, so the popup is not offered again.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Interface;
using Modules.UI;
using UnityEngine;

public class WelcomeScreen : View
{
    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        WelcomeScreenViewInfo info = ViewInfo as WelcomeScreenViewInfo;
        if (info != null)
        {
        }

        yield return null;
    }

    public void OnClickClose()
    {
        // The flag is saved before closing, so HomeScreen's checks find it false on later visits.
        GameEngine.Module<ISaveModule>().FirstTime = false;
        GameEngine.Module<IUIModule>().CloseView(typeof(WelcomeScreen));
        
        StartCoroutine(Outro("Outro"));
    }
}

public class WelcomeScreenViewInfo : IViewInfo
{
}
