/*
 * On Start, writes the application version and VersionUtil.Revision into the assigned text field.
 */
using UnityEngine;

public class BuildVersion : MonoBehaviour
{
    public TMPro.TextMeshProUGUI versionTxt;

    public void Start()
    {
        versionTxt.text = "Version: " + Application.version + "[r." + VersionUtil.Revision + "]";
    }
}
