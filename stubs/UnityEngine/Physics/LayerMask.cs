// Stand-in for UnityEngine's LayerMask (layer names of the project settings; the host may add more).
namespace UnityEngine
{
	public struct LayerMask
	{
		// Index = layer number. Unity's built-in layers plus the user layers the game names.
		public static readonly string[] Names = BuiltIn();

		static string[] BuiltIn()
		{
			string[] names = new string[32];
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[8] = "Character"; names[9] = "Ground";
			return names;
		}

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : System.Array.IndexOf(Names, layerName);
		}
	}
}
