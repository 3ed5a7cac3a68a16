/*
 * Fills a background copy of the activity list for the current minigame type: it sets the
 * background sprite and adds one item per config that passes the language filter. Items get a null
 * click callback, unlike ActivitySelectionScreen, which passes OnActivityClick. The list is
 * rebuilt whenever GameEngine raises OnChangeChineseContent, and that subscription is removed in
 * OnDestroy_Internal.
 */
using System.Collections;
using System.Collections.Generic;

using Core;
using Core.DataTypes;
using Core.Interface;
using RSG;

using Modules.UI;

using UnityEngine;
using UnityEngine.UI;

public class ActivitySelectionBackgroundScreen : View {
    [SerializeField]
    private GameObject contentParent;

    [SerializeField]
    private GameObject activityPrefab;

    [SerializeField]
    private Image background;

    private IMinigameModule minigameModule;

    protected override IEnumerator Initialize_Internal()
    {
        GameEngine.OnChangeChineseContent += PopulateActivities;

        minigameModule = GameEngine.Module<IMinigameModule>();
        background.sprite = minigameModule.CurrentMinigameType.Background;

        PopulateActivities();

        yield return null;
    }

    protected override void OnDestroy_Internal()
    {
        GameEngine.OnChangeChineseContent -= PopulateActivities;
        base.OnDestroy_Internal();
    }

    private void PopulateActivities()
    {
        MinigameConfig[] configs = minigameModule.CurrentMinigameType.MinigameConfigs;

        // Unity's Destroy takes effect at the end of the frame, so old items still sit under
        // contentParent while the new ones are appended.
        foreach(Transform child in contentParent.transform) {
            if(child != null) {
                Destroy(child.gameObject);
            }
        }
        
        ISaveModule saveModule = GameEngine.Module<ISaveModule>();
        foreach(MinigameConfig config in configs) {
            // A language-dependent config is kept only when its IsChineseContent matches the saved
            // setting. For example, a saved value of true and a config value of false means the
            // config is skipped; configs not affected by language always show.
            if(config.IsAffectedByLanguage && config.IsChineseContent != saveModule.ChineseContent) {
                continue;
            }

            GameObject activityObj = Object.Instantiate(activityPrefab);

            activityObj.transform.SetParent(contentParent.transform);

            activityObj.transform.localScale = Vector3.one;
            activityObj.transform.position = Vector3.zero;
            activityObj.transform.localPosition = Vector3.zero;

            ActivityItem activityItem = activityObj.GetComponent<ActivityItem>();
            if(activityItem != null) {
                activityItem.Init(minigameModule.CurrentMinigameType.IconBackground, config, null);
            }
        }
    }
}
