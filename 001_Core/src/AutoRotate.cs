using UnityEngine;

// USED TO ROTATE A GAMEOBJECT AT A CERTAIN SPEED (use only for UI elements)
public class AutoRotate : MonoBehaviour
{
    [SerializeField]
    private float speed;

	private void Update ()
	{
        Vector3 rot = transform.localEulerAngles;
        // Speed is in degrees per second about local z, framerate-independent.
        rot.z += speed * Time.deltaTime;
        transform.localEulerAngles = rot;
	}
}
