using Core.DataTypes;
using UnityEngine;

/// <summary>
/// Math game: a wheel picks how many track steps to move, and a numbered sound plays at each step.
/// </summary>
[CreateAssetMenu]
public class MinigameMathConfig : MinigameConfig
{
    [SerializeField] private MinigameEventMove moveEvent;
    /// <summary>
    /// Number of parts on the wheel.
    /// </summary>
    [SerializeField] private int divisionAmount = 10;
    [SerializeField] private string wheelPath;
    /// <summary>
    /// Sound id of each step, with {0} for the step number.
    /// </summary>
    [SerializeField] private string moveSoundFormat = "Math_{0}";

    public MinigameEventMove MoveEvent => moveEvent;

    public int DivisionAmount => divisionAmount;

    /// <summary>
    /// Loaded from Resources on every access, like the music config's prefabs.
    /// </summary>
    public GameObject Wheel => Resources.Load<GameObject>(wheelPath);

    public SoundId MoveSound(int index)
    {
        return new SoundId(string.Format(moveSoundFormat, index));
    }
}
