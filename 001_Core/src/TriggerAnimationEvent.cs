using UnityEngine;

/// <summary>
/// SKELETON ANIMATION TRIGGER EVENT LISTENER
/// </summary>
public class TriggerAnimationEvent : GenericSfxVfxEventListener {

    /// <summary>
    /// EVENT DELEGATE
    /// </summary>
    /// <param name="trigger">Trigger.</param>
    public delegate void AnimationStepReachedEvent(object sender, string trigger);

    /// <summary>
    /// EVENT LISTENER DEFINITION
    /// </summary>
    public AnimationStepReachedEvent AnimationStepReached = delegate { };

    /// <summary>
    /// Called by name from animation events; the default empty delegate lets this run with no
    /// subscribers.
    /// </summary>
    public void TriggerEvent(string animTrigger) {
	    AnimationStepReached(this, animTrigger);
	}
}
