/*
 * Gets the current Android Activity through UnityPlayer's static currentActivity field and keeps
 * it in a static cache.
 */
using UnityEngine;
using System.Diagnostics;

public class AndroidUtil :	MonoBehaviour
{
	private static AndroidJavaObject activity;

	public static AndroidJavaObject Activity
	{
		get
		{
			// The lookup runs only on the first read; later reads return the cached object.
			if (activity == null)
				activity = GetActivity();

			return activity;
		}
	}

	private static AndroidJavaObject GetActivity()
	{
		using (AndroidJavaClass unityPlayerJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			return unityPlayerJavaObject.GetStatic<AndroidJavaObject>("currentActivity");
	}
}
