using UnityEngine;

/*
특정 플랫폼에 따라 로그 툴을 변경해야 할때는 이 명령만 수정 하면 됨.
 */
public class TLog
{
	public static void Log(object msg)
	{
	#if UNITY_EDITOR
		Debug.Log(msg);
	#endif
	}
	
	public static void LogError(object msg)
	{
	#if UNITY_EDITOR
		Debug.LogError(msg);
	#endif
	}
	
	public static void LogWarning(object msg)
	{
	#if UNITY_EDITOR
		Debug.LogWarning(msg);
	#endif
	}
}
