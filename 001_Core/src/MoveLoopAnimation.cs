using UnityEngine;

// USED TO MOVE AN UI ELEMENT BACK AND FORTH INFINITELY
public class MoveLoopAnimation : MonoBehaviour 
{
    [SerializeField] private float animDuration;
    [SerializeField] private float startingPoint;
    [SerializeField] private Vector3 startingPosition;
    [SerializeField] private Vector3 endingPosition;

    private float timer;
    // Use this for initialization
    void Awake() {
        // startingPoint is a fraction of the cycle; for example 0.5 with a 2 second duration
        // starts halfway.
        timer = animDuration * startingPoint;
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;
        // Jumps back to the start instead of reversing; animDuration of 0 divides by zero.
        if (timer > animDuration) {
            timer = 0;
        }

        transform.localPosition = Vector3.Lerp(startingPosition, endingPosition, timer / animDuration);
    }
}
