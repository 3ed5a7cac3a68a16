using UnityEngine;

/// <summary>
/// What a colour tag spawns in the journey game: a character with its in, action, idle and out
/// sequences, and optionally a broken rail or a full-screen transition clip.
/// </summary>
[CreateAssetMenu]
public class MinigameJourneyEvent : ScriptableObject
{
    [SerializeField] private string prefabPath;
    [SerializeField] private string inSequence = "In";
    [SerializeField] private string actionSequence = "Action";
    [SerializeField] private string idleSequence = "Idle";
    [SerializeField] private string outSequence = "Out";
    /// <summary>
    /// Seconds of idle between two actions, drawn between the two values.
    /// </summary>
    [SerializeField] private float minCooldownBetweenAction = 2f;
    [SerializeField] private float maxCooldownBetweenAction = 4f;

    /// <summary>
    /// Swapped in for the rail ahead of the camera, after DelayInSequence seconds, and swapped
    /// back DelayOutSequence seconds after the train moves on.
    /// </summary>
    [SerializeField] private string railPrefabPath;
    [SerializeField] private float delayInSequence;
    [SerializeField] private float delayOutSequence;

    /// <summary>
    /// A clip played over the scene in two halves, RailAnimInSequence then RailAnimOutSequence.
    /// </summary>
    [SerializeField] private string transitionAnimPrefabPath;
    [SerializeField] private string railAnimInSequence = "In";
    [SerializeField] private string railAnimOutSequence = "Out";
    [SerializeField] private Vector3 transitionAnimScale = Vector3.one;
    [SerializeField] private Vector3 transitionAnimPosition;
    [SerializeField] private Vector3 transitionAnimOrientation;

    /// <summary>
    /// Prefabs are loaded from Resources on every access; null if the path does not resolve.
    /// </summary>
    public GameObject Prefab => Resources.Load<GameObject>(prefabPath);

    public string InSequence => inSequence;

    public string ActionSequence => actionSequence;

    public string IdleSequence => idleSequence;

    public string OutSequence => outSequence;

    public float MinCooldownBetweenAction => minCooldownBetweenAction;

    public float MaxCooldownBetweenAction => maxCooldownBetweenAction;

    public GameObject RailPrefab => Resources.Load<GameObject>(railPrefabPath);

    public float DelayInSequence => delayInSequence;

    public float DelayOutSequence => delayOutSequence;

    public GameObject TransitionAnimPrefab => Resources.Load<GameObject>(transitionAnimPrefabPath);

    public string RailAnimInSequence => railAnimInSequence;

    public string RailAnimOutSequence => railAnimOutSequence;

    public Vector3 TransitionAnimScale => transitionAnimScale;

    public Vector3 TransitionAnimPosition => transitionAnimPosition;

    public Vector3 TransitionAnimOrientation => transitionAnimOrientation;
}
