/*
 * Writes every registered PlayerPrefs container to disk when the app pauses, resumes or quits.
 */
using UnityEngine;


using tangent.tomrun.data;

public class PlayerPrefsSaveManager : MonoBehaviour {

	void OnApplicationPause(bool bPause)
	{
		PlayerPrefsManager.Instance.SaveAllForce();
	} // OnApplicationPause end...

	void OnApplicationQuit()
	{
		PlayerPrefsManager.Instance.SaveAllForce();
	} // OnApplicationQuit end...
}
