/*
 * Registers its camera with the camera module in Awake and unregisters it in OnDestroy. A shake
 * chosen by id runs in LateUpdate: the local position eases toward random targets until Duration
 * runs out, then eases back and snaps to zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GameCamera : MonoBehaviour
{
    [SerializeField] private string id = string.Empty;
    [SerializeField] private List<CameraShakeConfig> cameraShakes = new List<CameraShakeConfig>();

    private Transform cameraTransform;

    /// <summary>
    /// Compared against a squared distance, so a target counts as reached within about 0.03 units.
    /// </summary>
    private const float MinDistance = 0.001f;
    private bool shakeComplete = true;
    private CameraShakeConfig currentShake;

    private float shakeTimer;
    private Vector3 shakePosition;

    public string Id => id;
    public Camera Camera { get; private set; }

    private void Awake()
    {
        Camera = GetComponent<Camera>();
        cameraTransform = Camera.transform;
        GameEngine.Module<ICameraModule>().RegisterGameCamera(this);
    }

    private void OnDestroy()
    {
        GameEngine.Module<ICameraModule>().UnregisterGameCamera(this);
    }

    public void DoCameraShake(string id)
    {
        // An unknown id is ignored; a matching one replaces any running shake and restarts the
        // timer.
        CameraShakeConfig shake = cameraShakes.FirstOrDefault(x => x.Id == id);
        if (shake != null)
        {
            currentShake = shake;
            shakeTimer = currentShake.Duration;
            shakeComplete = false;
        }
    }

    private void LateUpdate()
    {
        UpdateShakeContext();
    }

    private void UpdateShakeContext()
    {
        if (shakeComplete)
            return;

        shakeTimer -= Time.deltaTime;

        // Once time is up the target becomes the origin, so the camera eases back instead of
        // jumping.
        if (shakeTimer <= 0 && shakePosition != Vector3.zero)
        {
            shakePosition = Vector3.zero;
        }

        // Each frame moves deltaTime × Intensity of the remaining distance; at 60 fps with
        // Intensity 6, that is 0.1 of it.
        cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, shakePosition, Time.deltaTime * currentShake.Intensity);

        if ((cameraTransform.localPosition - shakePosition).sqrMagnitude <= MinDistance)
        {
            if (shakeTimer <= 0)
            {
                // Snapped to exactly zero, so shakes assume the camera rests at its local origin.
                cameraTransform.localPosition = Vector3.zero;
                shakeComplete = true;
                currentShake = null;
            }
            else
            {
                shakePosition = GetRandomShakePosition();
            }
            
        }
    }

    private Vector3 GetRandomShakePosition()
    {
        // With DecreaseOverTime, Duration 2, Offset 0.5 and 1 s left, the range is ±0.25; Z always
        // stays 0.
        float offset = currentShake.DecreaseOverTime
            ? shakeTimer / currentShake.Duration * currentShake.Offset
            : currentShake.Offset;

        Vector3 position = new Vector3()
        {
            x = currentShake.UseX ? Random.Range(-offset, offset) : 0f,
            y = currentShake.UseY ? Random.Range(-offset, offset) : 0f
        };

        return position;
    }
}
