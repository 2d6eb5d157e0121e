using UnityEngine;

/// <summary>
/// Expects a Reporter on the same GameObject and forwards every GUI pass to it.
/// </summary>
public class ReporterGUI : MonoBehaviour {

	Reporter reporter;

	public ReporterGUI()
	{
	}
	
	void Awake() 
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	
	// To show in game OnGUI you MUST call OnGUIDraw inside Unity OnGUI function
	void OnGUI() 
	{ 
		reporter.OnGUIDraw();
	}
}
