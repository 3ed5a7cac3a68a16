using System;
using UnityEngine;

/// <summary>
/// Character game: a character stands in its environment and each colour tag plays one of the
/// events. While no event plays it loops its idle sequences, the moving ones while the train moves.
/// </summary>
[CreateAssetMenu]
public class MinigameCharacterConfig : MinigameConfig
{
    [SerializeField] private string characterPath;
    [SerializeField] private Vector3 characterScale = Vector3.one;
    [SerializeField] private Vector3 characterPosition;
    [SerializeField] private Vector3 characterOrientation;

    [SerializeField] private string environmentPath;
    [SerializeField] private Vector3 environmentScale = Vector3.one;
    [SerializeField] private Vector3 environmentPosition;
    [SerializeField] private Vector3 environmentOrientation;

    /// <summary>
    /// Indexed like the colour tags.
    /// </summary>
    [SerializeField] private MinigameCharacterEvent[] minigameCharacterEvents;

    /// <summary>
    /// Idle sequences, the first being the default one.
    /// </summary>
    [SerializeField] private string[] idleSequences = { "Idle" };
    [SerializeField] private string[] idleMovingSequences = { "Idle_Moving" };

    private int idleIndex;
    private int idleMovingIndex;

    /// <summary>
    /// The character stays on its stage.
    /// </summary>
    public override bool CameraMove => false;

    /// <summary>
    /// Starts the idle loops again from their default sequences.
    /// </summary>
    public void Init()
    {
        idleIndex = 0;
        idleMovingIndex = 0;
    }

    public bool IsIdleSequence(string sequence)
    {
        return Array.IndexOf(idleSequences, sequence) >= 0 || Array.IndexOf(idleMovingSequences, sequence) >= 0;
    }

    public string DefaultSequenceName => idleSequences[0];

    public string DefaultMovingSequenceName => idleMovingSequences[0];

    /// <summary>
    /// The idle sequence after the last one read, looping back to the default; each read moves on.
    /// </summary>
    public string GetSequenceName => idleSequences[++idleIndex % idleSequences.Length];

    public string GetMovingSequenceName => idleMovingSequences[++idleMovingIndex % idleMovingSequences.Length];

    public MinigameCharacterEvent[] MinigameCharacterEvents => minigameCharacterEvents;

    /// <summary>
    /// Loaded from Resources on every access, like the music config's prefabs.
    /// </summary>
    public GameObject Character => Resources.Load<GameObject>(characterPath);

    public Vector3 CharacterScale => characterScale;

    public Vector3 CharacterPosition => characterPosition;

    public Vector3 CharacterOrientation => characterOrientation;

    public GameObject Environment => Resources.Load<GameObject>(environmentPath);

    public Vector3 EnvironmentScale => environmentScale;

    public Vector3 EnvironmentPosition => environmentPosition;

    public Vector3 EnvironmentOrientation => environmentOrientation;
}
