/*
 * Inspector-set defaults that SaveModule falls back to when PlayerPrefs holds no value; all three
 * start as true.
 */
using UnityEngine;

public class SaveModuleConfig : ScriptableObject
{
    [SerializeField] private bool isMusicOnDefault = true;
    [SerializeField] private bool isSoundOnDefault = true;
    [SerializeField] private bool isFirstTime = true;
    
    
    public bool IsFirstTime
    {
        get { return isFirstTime; }
    }
    
    public bool IsMusicOnDefault
    {
        get { return isMusicOnDefault; }
    }

    public bool IsSoundOnDefault
    {
        get { return isSoundOnDefault; }
    }
}
