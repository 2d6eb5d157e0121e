/*
 * Decides at startup whether the app may go on to the "Loading" scene. Start checks the Android
 * phone-state permission, and any other platform counts as granted. If the permission is missing,
 * an ASK popup opens, and its callback starts the system permission request. A grant loads the
 * scene, while either kind of denial opens an End popup whose callback quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPermission : MonoBehaviour
{
	public PermissionPopup permissionPopup;

	const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";

	void Start()
	{
		CallPermission();
	}

	void CallPermission()
	{
		// Comparing the negated result with true changes nothing, so this branch runs exactly when
		// the permission is not granted.
		if(!CheckPermissionProcess(READ_PHONE_STATE) == true)
		{
			permissionPopup.Open(PermissionPopup.OpenType.ASK, () => 
			{
				ShowPermissionPopup();
			});
		}
		else
		{
			LoadNextScene();
		}
	}


	bool CheckPermissionProcess(string permission)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return true;
		}


		return AndroidPermissionsManager.IsPermissionGranted(permission);
	}

	void ShowPermissionPopup()
	{
		AndroidPermissionsManager.RequestPermission(new[] { READ_PHONE_STATE }, new AndroidPermissionCallback(
			(string grantedPermission) =>
			{
				LoadNextScene();
			},
			(string deniedPermission) =>
			{
				permissionPopup.Open(PermissionPopup.OpenType.End, () => 
				{
					Application.Quit();
				});
			},
			(string deniedPermissionAndDontAskAgain) =>
			{
				permissionPopup.Open(PermissionPopup.OpenType.End, () => 
				{
					Application.Quit();
				});
			}));
	}

	void LoadNextScene()
	{
		SceneManager.LoadScene("Loading");
	}
}
