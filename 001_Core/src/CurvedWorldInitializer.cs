/*
 * On Start, points the CurvedWorld controller's pivot at the camera module's cameras object, so
 * the curvature follows the cameras.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

[RequireComponent(typeof(CurvedWorld_Controller))]
public class CurvedWorldInitializer : MonoBehaviour
{
    private void Start()
    {
        CurvedWorld_Controller controller = GetComponent<CurvedWorld_Controller>();
        controller.pivotPoint = GameEngine.Module<ICameraModule>().CamerasObject.transform;
    }
}
