using System;
using UnityEngine;

/// <summary>
/// A train move of a minigame event: its direction and speed, and the tacho count of one track
/// piece.
/// </summary>
[Serializable]
public class MinigameEventMove
{
    public enum Direction
    {
        Forward,
        Backward
    }

    [SerializeField] private Direction direction;
    /// <summary>
    /// From 0 to 1; the direction gives the sign.
    /// </summary>
    [SerializeField] private float speed = 0.5f;
    [SerializeField] private int wheelCountPerTrack = 10;

    /// <summary>
    /// Set by the math game, whose moves run one step after another without stopping.
    /// </summary>
    private bool isMath;

    public Direction SetDirection
    {
        get { return direction; }
        set { direction = value; }
    }

    public bool IsMath
    {
        get { return isMath; }
        set { isMath = value; }
    }

    public float Speed => speed;

    public int WheelCountPerTrack => wheelCountPerTrack;
}
