// Stand-in for UnityEngine's GUISkin (an asset reference the log viewer holds).
namespace UnityEngine
{
	public class GUISkin : Object
	{
	}
}
