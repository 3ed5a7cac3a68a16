// Stand-in for Flash Tools (FTRuntime): plays its clip's sequence in a loop, one frame at the clip's rate.
using System;
using UnityEngine;

namespace FTRuntime
{
    /// <summary>
    /// Steps the SwfClip on the same object through its sequence. After the last frame the clip
    /// rewinds to frame 0 and OnRewindPlayingEvent is raised, so a listener can pick the next one.
    /// </summary>
    [RequireComponent(typeof(SwfClip))]
    public class SwfClipController : MonoBehaviour
    {
        private SwfClip _clip;
        private float _frameTime;

        public event Action<SwfClipController> OnRewindPlayingEvent;

        private void Awake()
        {
            _clip = GetComponent<SwfClip>();
        }

        private void Update()
        {
            if (_clip.frameCount == 0 || _clip.frameRate <= 0f)
            {
                return;
            }
            _frameTime += Time.deltaTime;
            float frameDuration = 1f / _clip.frameRate;
            while (_frameTime >= frameDuration && _clip.frameCount > 0)
            {
                _frameTime -= frameDuration;
                if (_clip.currentFrame + 1 < _clip.frameCount)
                {
                    _clip.currentFrame++;
                }
                else
                {
                    _clip.currentFrame = 0;
                    if (OnRewindPlayingEvent != null)
                    {
                        OnRewindPlayingEvent(this);
                    }
                }
            }
        }
    }
}
