using System.Collections;
using Core.Interface;
using Modules.UI;
using UnityEngine;

/// <summary>
/// This class implements requesting runtime permissions in Unity for devices
/// running Android 6.0 "Marshmallow" and higher.
/// Permission is requested for ACCESS_COARSE_LOCATION.
/// </summary>
public class AndroidPermissionRequest : MonoBehaviour
{
    /// <summary>
    /// Coroutine that, if the coarse location permission is missing, first shows an explanation and
    /// then asks Android for it.
    /// </summary>
    public static IEnumerator CheckPermissions()
    {
	    Debug.Log("AndroidPermissionRequest: CheckPermissions");
	    string[] permissions = new string[] { "android.permission.ACCESS_COARSE_LOCATION" };

		//Check missing permissions
	    var shouldRequestPermissions = MiscWrapper.ShouldRequestAndroidPermissions(permissions);
		// When nothing is missing, no popup is shown and the coroutine ends at once.
		if (shouldRequestPermissions)
		{
			//Show "Android Permission Popup", tell user to grant requested permissions for the game to function properly
			Debug.Log("AndroidPermissionRequest: Request popup");
			var popupDone = false;
		    GameEngine.Module<IUIModule>().ShowView(typeof(GenericPrompt), EViewLayer.Prompt,
				new GenericPromptViewInfo("Text Strings/Troubleshooting/PermissionsOnLaunch/titleID",
			    "Text Strings/Troubleshooting/PermissionsOnLaunch/txtID",
			    false,
			    true,
			    GenericPrompt.PopupType.Help,
			    () =>
				{
				    popupDone = true;
			    },
			    null));

		    //wait for user to press continue
		    while (!popupDone)
		    {
				// Waits one frame at a time until the popup's continue action sets popupDone.
				yield return null;
		    }

			//Android request "permission popup"
			MiscWrapper.RequestAndroidPermissions(permissions, "AndroidPermissionRequest", "AndroidRequestCallback");
		}
    }

    //Empty callback for future use. Sending message back from native required this.
	public void AndroidRequestCallback() { }
}
