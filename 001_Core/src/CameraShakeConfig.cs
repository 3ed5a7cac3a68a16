/*
 * Inspector-edited settings for one camera shake, chosen by Id: Offset bounds the random X and Y
 * target, Intensity scales easing speed, and Duration is in seconds.
 */
using UnityEngine;

public class CameraShakeConfig : ScriptableObject
{
    
    [SerializeField] private string id;
    [SerializeField] private float offset;
    [SerializeField] private float intensity;
    [SerializeField] private float duration;
    [SerializeField] private bool decreaseOverTime;
    [SerializeField] private bool useX = true;
    [SerializeField] private bool useY = true;
    
    public float Offset => offset;
    public float Intensity => intensity;
    public float Duration => duration;
    public bool DecreaseOverTime => decreaseOverTime;
    public string Id => id;
    public bool UseX => useX;
    public bool UseY => useY;
}
