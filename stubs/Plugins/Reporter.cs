// Stand-in for the Unity Logs Viewer asset's Reporter: there is no on-screen log viewer here, so drawing does nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void OnGUIDraw() { }
}
