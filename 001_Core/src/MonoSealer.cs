using UnityEngine;

/// <summary>
/// MonoBehaviour whose Unity messages are virtual, so a base class such as View can seal them.
/// </summary>
public abstract class MonoSealer : MonoBehaviour
{
    protected virtual void Awake() { }

    protected virtual void Start() { }

    protected virtual void Update() { }

    protected virtual void OnDestroy() { }
}
