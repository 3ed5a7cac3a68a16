using UnityEngine;

/// <summary>
/// Journey game: the train travels and each colour tag stops it and spawns an event ahead of the
/// camera.
/// </summary>
[CreateAssetMenu]
public class MinigameJourneyConfig : MinigameConfig
{
    /// <summary>
    /// Indexed like the colour tags.
    /// </summary>
    [SerializeField] private MinigameJourneyEvent[] minigameJourneyEvents;

    /// <summary>
    /// The position is relative to the camera rig.
    /// </summary>
    [SerializeField] private Vector3 characterScale = Vector3.one;
    [SerializeField] private Vector3 characterPosition;
    [SerializeField] private Vector3 characterOrientation;

    /// <summary>
    /// A move button lets the character play out first and moves the train after.
    /// </summary>
    [SerializeField] private bool delayedMove;
    /// <summary>
    /// A new tag may spawn its event while the previous character is still playing out.
    /// </summary>
    [SerializeField] private bool multipleAnims;
    /// <summary>
    /// Spawns at once, ahead by the train's speed, instead of waiting for the train to slow down
    /// to TrainSpeedThreshold.
    /// </summary>
    [SerializeField] private bool spawnRightAway;
    [SerializeField] private float trainSpeedThreshold = 0.2f;

    public MinigameJourneyEvent[] MinigameJourneyEvents => minigameJourneyEvents;

    public Vector3 CharacterScale => characterScale;

    public Vector3 CharacterPosition => characterPosition;

    public Vector3 CharacterOrientation => characterOrientation;

    public bool DelayedMove => delayedMove;

    public bool MultipleAnims => multipleAnims;

    public bool SpawnRightAway => spawnRightAway;

    public float TrainSpeedThreshold => trainSpeedThreshold;
}
