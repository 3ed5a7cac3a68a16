/*
 * Builds a background copy of the minigame-type list, with one item per entry of the module's
 * MinigameTypes, each initialised with a null click callback. It records an analytics state on
 * initialise and clears existing items before adding new ones. ActivityTypeSelectionScreen and
 * ActivitySelectionScreen show this view on the Back layer.
 */
using System.Collections;
using System.Collections.Generic;

using Core;
using Core.DataTypes;
using Core.Interface;
using RSG;

using Modules.UI;

using UnityEngine;

public class ActivityTypeSelectionBackgroundScreen : View {
    [SerializeField]
    private GameObject contentParent;

    [SerializeField]
    private GameObject activityTypePrefab;

    private IMinigameModule minigameModule;
    private IUIModule uiModule;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);
        minigameModule = GameEngine.Module<IMinigameModule>();
        uiModule = GameEngine.Module<IUIModule>();

        PopulateActivityTypes();
        
        uiModule.ShowView(typeof(ActivityTypeSelectionBackgroundScreen), EViewLayer.Back);

        yield return null;
    }

    private void PopulateActivityTypes()
    {
        MinigameType[] types = minigameModule.MinigameTypes;

        foreach(Transform child in contentParent.transform) {
            if(child != null) {
                Destroy(child.gameObject);
            }
        }

        foreach(MinigameType type in types) {
            GameObject activityTypeObj = Object.Instantiate(activityTypePrefab);

            activityTypeObj.transform.SetParent(contentParent.transform);

            // SetParent keeps world values, so scale and local position are reset to put each item
            // at the parent's origin at unit size.
            activityTypeObj.transform.localScale = Vector3.one;
            activityTypeObj.transform.position = Vector3.zero;
            activityTypeObj.transform.localPosition = Vector3.zero;

            ActivityTypeItem activityTypeItem = activityTypeObj.GetComponent<ActivityTypeItem>();
            if(activityTypeItem != null) {
                activityTypeItem.Init(type, null);
            }
        }
    }
}
