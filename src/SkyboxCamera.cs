using UnityEngine;

/// <summary>
/// The camera that draws the sky behind the run; the in-game manager holds it.
/// </summary>
public class SkyboxCamera : MonoBehaviour
{
}
