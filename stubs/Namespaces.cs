// Stand-ins for plug-in namespaces that src/ only imports (a namespace needs one public type to be importable).
namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager { }
}
