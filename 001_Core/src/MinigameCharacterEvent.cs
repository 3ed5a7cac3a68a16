using UnityEngine;

/// <summary>
/// What a colour tag does in the character game: the character's in, idle and out sequences, the
/// train moves played meanwhile, and optionally another character for the event.
/// </summary>
[CreateAssetMenu]
public class MinigameCharacterEvent : ScriptableObject
{
    [SerializeField] private string animationInTrigger = "In";
    [SerializeField] private string animationIdleTrigger = "Idle_Event";
    [SerializeField] private string animationOutTrigger = "Out";
    [SerializeField] private MinigameEventMove[] moves;
    /// <summary>
    /// Empty to keep the config's character.
    /// </summary>
    [SerializeField] private string prefabPath;

    public string AnimationInTrigger => animationInTrigger;

    public string AnimationIdleTrigger => animationIdleTrigger;

    public string AnimationOutTrigger => animationOutTrigger;

    public MinigameEventMove[] Moves => moves;

    /// <summary>
    /// Loaded from Resources on every access; null if the path does not resolve.
    /// </summary>
    public GameObject Prefab => Resources.Load<GameObject>(prefabPath);
}
