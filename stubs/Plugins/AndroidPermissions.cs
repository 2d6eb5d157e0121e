// Stand-in for the Android permissions plug-in (AndroidPermissionsManager, AndroidPermissionCallback): answers as StandIn.HostSettings.Permission says (held already, else granted or refused when asked).
using System;

public class AndroidPermissionCallback
{
	private readonly Action<string> OnPermissionGrantedAction;
	private readonly Action<string> OnPermissionDeniedAction;

	/// <summary>
	/// The don't-ask-again callback is dropped, so unlike the plug-in, which calls it when the user
	/// refuses for good, this stub never reports that case.
	/// </summary>
	public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback, Action<string> onDeniedAndDontAskAgainCallback)
	{
		OnPermissionGrantedAction = onGrantedCallback;
		OnPermissionDeniedAction = onDeniedCallback;
	}

	public virtual void OnPermissionGranted(string permissionName) { if (OnPermissionGrantedAction != null) OnPermissionGrantedAction(permissionName); }
	public virtual void OnPermissionDenied(string permissionName) { if (OnPermissionDeniedAction != null) OnPermissionDeniedAction(permissionName); }
}

public class AndroidPermissionsManager
{
	public static bool IsPermissionGranted(string permissionName) { return StandIn.HostSettings.Permission == StandIn.HostSettings.PermissionAnswer.Held; }

	public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
	{
		foreach (string permission in permissionNames)
		{
			if (StandIn.HostSettings.Permission != StandIn.HostSettings.PermissionAnswer.Refused) callback.OnPermissionGranted(permission);
			else callback.OnPermissionDenied(permission);
		}
	}
}
