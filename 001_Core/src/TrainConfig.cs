/*
 * Holds train tuning values in a Unity ScriptableObject asset: each private field is serialized so
 * it can be set in the Inspector, and each is exposed through a matching read-only property. It
 * contains no logic. The initialisers are only the values a newly created asset starts with, and
 * resetPositionZ and blockAutoPush start at 0 and false.
 */
using UnityEngine;

public class TrainConfig : ScriptableObject
{
    [SerializeField] float resetPositionZ;
    [SerializeField] bool blockAutoPush;
    [SerializeField] float startStopThresholdInApp = 0.2f;
    [SerializeField] float startStopThresholdToy = 2f;
    [SerializeField] float maxForwardSpeed = 0.45f;
    [SerializeField] float maxBackwardSpeed = 0.6115f;
    [SerializeField] float inAppSpeedFactor = 1.5f;
    [SerializeField] float impulseSpeed = 1f;
    [SerializeField] float impulseDuration = 0.1f;
    [SerializeField] int amountOfIdentifier = 2;
    [SerializeField] float spawnDistanceFactor = 2f;
    [SerializeField] float holdToStopTime = 0.5f;

    /// <summary>
    /// The getters only read the asset's serialized values, so code using this class cannot change
    /// the tuning through them.
    /// </summary>
    public float SpawnDistanceFactor
    {
        get { return spawnDistanceFactor; }
    }

    public int AmountOfIdentifier
    {
        get { return amountOfIdentifier; }
    }

    public bool BlockAutoPush
    {
        get { return blockAutoPush; }
    }

    public float ImpulseSpeed
    {
        get { return impulseSpeed; }
    }

    public float ImpulseDuration
    {
        get { return impulseDuration; }
    }

    public float StartStopThresholdInApp
    {
        get { return startStopThresholdInApp; }
    }

    public float StartStopThresholdToy
    {
        get { return startStopThresholdToy; }
    }

    public float MaxForwardSpeed
    {
        get { return maxForwardSpeed; }
    }

    public float MaxBackwardSpeed
    {
        get { return maxBackwardSpeed; }
    }

    public float InAppSpeedFactor
    {
        get { return inAppSpeedFactor; }
    }

    public float ResetPositionZ
    {
        get { return resetPositionZ; }
    }

    public float HoldToStopTime
    {
        get { return holdToStopTime; }
    }
}
