using UnityEngine;

/// <summary>
/// One activity of a minigame type: its scene, its icon and how the toy's move sensor is read.
/// Each kind of minigame adds its own settings in a subclass.
/// </summary>
public class MinigameConfig : ScriptableObject
{
    [SerializeField] private string minigameId;
    [SerializeField] private string sceneName;
    [SerializeField] private Sprite icon;
    /// <summary>
    /// Reads the move sensor as a tacho count instead of a speed.
    /// </summary>
    [SerializeField] private bool useTachoSensor;
    /// <summary>
    /// An activity affected by language is listed only when IsChineseContent matches the saved
    /// content setting.
    /// </summary>
    [SerializeField] private bool isAffectedByLanguage;
    [SerializeField] private bool isChineseContent;

    public string MinigameId => minigameId;

    public string SceneName => sceneName;

    public Sprite Icon => icon;

    public bool UseTachoSensor => useTachoSensor;

    public bool IsAffectedByLanguage => isAffectedByLanguage;

    public bool IsChineseContent => isChineseContent;

    /// <summary>
    /// Whether the camera rig follows the train.
    /// </summary>
    public virtual bool CameraMove => true;
}
