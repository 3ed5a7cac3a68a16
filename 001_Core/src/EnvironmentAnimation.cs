/*
 * Each frame drives the animator's AnimationSpeed from the train's current speed, using 0 when no
 * train module was found.
 */
using UnityEngine;

public class EnvironmentAnimation : MonoBehaviour
{
    [SerializeField] private Animator animator;

    private ITrainControllerModule trainModule;

    void Start()
    {
        trainModule = GameEngine.Module<ITrainControllerModule>();
    }
    
    void Update()
    {
        animator.SetFloat("AnimationSpeed", trainModule != null ? trainModule.CurrentSpeed : 0);
    }
}
