/*
 * MinigameConfig for a music minigame. It holds Resources paths and transform values for an
 * environment, a foreground and a curtain, a list of music events, a hide-no-tag flag and editable
 * animation sequence names with defaults. The three GameObject properties call Resources.Load on
 * every read, so each access loads by path and gives null when nothing is at that path. CameraMove
 * is overridden to false for every asset of this kind.
 */
using UnityEngine;

[CreateAssetMenu]
public class MinigameMusicConfig : MinigameConfig
{
    /// <summary>
    /// Path relative to a Resources folder; the Environment property loads from it on each read.
    /// </summary>
    [SerializeField]
    string environmentPath;

    /// <summary>
    /// The environment's scale, position and orientation are plain Vector3 values handed out by
    /// their getters unchanged.
    /// </summary>
    [SerializeField]
    Vector3 environmentScale;

    [SerializeField]
    Vector3 environmentPosition;

    [SerializeField]
    Vector3 environmentOrientation;

    /// <summary>
    /// Foreground counterpart of the environment fields, loaded through EnvironmentForeground.
    /// </summary>
    [SerializeField]
    string environmentForegroundPath;

    [SerializeField]
    Vector3 environmentForegroundScale;

    [SerializeField]
    Vector3 environmentForegroundPosition;

    [SerializeField]
    Vector3 environmentForegroundOrientation;

    /// <summary>
    /// Curtain prefab path and transform, loaded through Curtain.
    /// </summary>
    [SerializeField]
    string curtainPath;

    [SerializeField]
    Vector3 curtainScale;

    [SerializeField]
    Vector3 curtainPosition;

    [SerializeField]
    Vector3 curtainOrientation;

    /// <summary>
    /// Each entry is a separate MinigameMusicEvent asset with its own prefab path, transform and
    /// scream amount.
    /// </summary>
    [SerializeField]
    MinigameMusicEvent[] musicEvents;

    /// <summary>
    /// Exposed unchanged through HideNoTag.
    /// </summary>
    [SerializeField]
    bool hideNoTag;

    // Clip sequences

    [SerializeField]
    string inSequence = "IN";

    /// <summary>
    /// These initializers only set the value for a newly created asset; values saved on an existing
    /// asset replace them.
    /// </summary>
    [SerializeField]
    string idlePlayingSequence = "Idle_Playing";

    [SerializeField]
    string outSequence = "Out";

    /// <summary>
    /// Curtain sequences: two idle states when open or closed, an idle state for closed while
    /// driving, and the opening and closing transitions.
    /// </summary>
    [SerializeField]
    string curtainIdleOpenSequence = "Open";

    [SerializeField]
    string curtainIdleCloseSequence = "Close_Stop";

    [SerializeField]
    string curtainIdleCloseMovingSequence = "Close_Driving";

    [SerializeField]
    string curtainOpenSequence = "Opening";

    [SerializeField]
    string curtainCloseSequence = "Closing";

    /// <summary>
    /// Sequences used while no tag is active, split into an intro, a standing idle and a moving
    /// idle.
    /// </summary>
    [SerializeField]
    string noTagInSequence = "Intro";

    [SerializeField]
    string noTagIdleSequence = "IdleNoMove";

    [SerializeField]
    string noTagIdleMovingSequence = "Idle";

    /// <summary>
    /// Environment sequences picked by whether the train is moving, exposed through
    /// EnvironmentMovingSequence and EnvironmentNoMovingSequence.
    /// </summary>
    [SerializeField]
    string environmentMovingSequence = "Move";

    [SerializeField]
    string environmentNoMovingSequence = "NoMove";

    /// <summary>
    /// Name exposed through Scream; it is a string like the sequence names.
    /// </summary>
    [SerializeField]
    string scream = "Scream";

    public bool HideNoTag
    {
        get
        {
            return hideNoTag;
        }
    }

    //&&&&&&&&&&&& Overrides

    public override bool CameraMove
    {
        // Fixed at false whatever the asset's data, so this config never asks for camera movement.
        get
        {
            return false;
        }
    }

    public MinigameMusicEvent[] MusicEvents
    {
        get
        {
            return musicEvents;
        }
    }

    public GameObject Environment
    {
        get
        {
            // Loads on every call rather than caching, so callers that read it repeatedly should
            // keep the result.
            return Resources.Load<GameObject>(environmentPath);
        }
    }

    public Vector3 EnvironmentScale
    {
        get
        {
            return environmentScale;
        }
    }

    public Vector3 EnvironmentPosition
    {
        get
        {
            return environmentPosition;
        }
    }

    public Vector3 EnvironmentOrientation
    {
        get
        {
            return environmentOrientation;
        }
    }

    public GameObject EnvironmentForeground
    {
        get
        {
            // Like Environment, this loads from its path on each read.
            return Resources.Load<GameObject>(environmentForegroundPath);
        }
    }

    public Vector3 EnvironmentForegroundScale
    {
        get
        {
            return environmentForegroundScale;
        }
    }

    public Vector3 EnvironmentForegroundPosition
    {
        get
        {
            return environmentForegroundPosition;
        }
    }

    public Vector3 EnvironmentForegroundOrientation
    {
        get
        {
            return environmentForegroundOrientation;
        }
    }

    public string EnvironmentMovingSequence
    {
        get
        {
            return environmentMovingSequence;
        }
    }

    public string EnvironmentNoMovingSequence
    {
        get
        {
            return environmentNoMovingSequence;
        }
    }

    public GameObject Curtain
    {
        get
        {
            // Like Environment, this loads from its path on each read and gives null if no prefab
            // is found.
            return Resources.Load<GameObject>(curtainPath);
        }
    }

    public Vector3 CurtainScale
    {
        get
        {
            return curtainScale;
        }
    }

    public Vector3 CurtainPosition
    {
        get
        {
            return curtainPosition;
        }
    }

    public Vector3 CurtainOrientation
    {
        get
        {
            return curtainOrientation;
        }
    }

    public string InSequence
    {
        get
        {
            return inSequence;
        }
    }

    public string IdlePlayingSequence
    {
        get
        {
            return idlePlayingSequence;
        }
    }

    public string OutSequence
    {
        get
        {
            return outSequence;
        }
    }

    public string CurtainIdleOpenSequence
    {
        get
        {
            return curtainIdleOpenSequence;
        }
    }

    public string CurtainIdleCloseSequence
    {
        get
        {
            return curtainIdleCloseSequence;
        }
    }

    public string CurtainIdleCloseMovingSequence
    {
        get
        {
            return curtainIdleCloseMovingSequence;
        }
    }

    public string CurtainOpenSequence
    {
        get
        {
            return curtainOpenSequence;
        }
    }

    public string CurtainCloseSequence
    {
        get
        {
            return curtainCloseSequence;
        }
    }

    public string NoTagInSequence
    {
        get
        {
            return noTagInSequence;
        }
    }

    public string NoTagIdleSequence
    {
        get
        {
            return noTagIdleSequence;
        }
    }

    public string NoTagIdleMovingSequence
    {
        get
        {
            return noTagIdleMovingSequence;
        }
    }

    public string Scream
    {
        get
        {
            return scream;
        }
    }
}
