// Stand-in for Flash Tools (FTRuntime): a clip asset's sequences, with their frame counts, played frame by frame.
using System;
using UnityEngine;

namespace FTRuntime
{
    /// <summary>
    /// Placeholder art: only the frame rate and each sequence's name and frame count, e.g.
    /// <c>{"$type": "SwfClipAsset", "frameRate": 24, "sequences": [{"name": "Idle", "frameCount": 48}]}</c>.
    /// </summary>
    public class SwfClipAsset : ScriptableObject
    {
        [Serializable]
        public class Sequence
        {
            public string name;
            public int frameCount;
        }

        public float frameRate = 24f;
        public Sequence[] sequences = new Sequence[0];

        public int GetFrameCount(string sequenceName)
        {
            foreach (Sequence sequence in sequences)
            {
                if (sequence.name == sequenceName)
                {
                    return sequence.frameCount;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The current sequence and frame of a clip. Choosing another sequence starts it at frame 0.
    /// </summary>
    public class SwfClip : MonoBehaviour
    {
        public SwfClipAsset clip;

        [SerializeField]
        private string _sequence;

        private int _currentFrame;

        public event Action<SwfClip> OnChangeSequenceEvent;
        public event Action<SwfClip> OnChangeCurrentFrameEvent;

        public string sequence
        {
            get { return _sequence; }
            set
            {
                if (_sequence == value)
                {
                    return;
                }
                _sequence = value;
                _currentFrame = 0;
                if (OnChangeSequenceEvent != null)
                {
                    OnChangeSequenceEvent(this);
                }
            }
        }

        public int currentFrame
        {
            get { return _currentFrame; }
            set
            {
                _currentFrame = value;
                if (OnChangeCurrentFrameEvent != null)
                {
                    OnChangeCurrentFrameEvent(this);
                }
            }
        }

        public int frameCount
        {
            get { return clip != null ? clip.GetFrameCount(_sequence) : 0; }
        }

        public float frameRate
        {
            get { return clip != null ? clip.frameRate : 0f; }
        }
    }
}
