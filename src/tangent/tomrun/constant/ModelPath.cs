/*
 * Resource folder prefixes for character, vehicle, item and toy prefabs. Each ends in a slash so a
 * prefab name can be appended directly.
 */
namespace tangent.tomrun.constant
{
    public class ModelPath
    {
        public const string CHARACTER = "ArtResources/Prefabs/Character/";
        /// <summary>
        /// Vehicle prefabs are loaded from the Wing folder.
        /// </summary>
        public const string VEHICLE = "ArtResources/Prefabs/Wing/";
        public const string ITEM = "ArtResources/Prefabs/Item/";
        public const string TOY = "ArtResources/Prefabs/Toy/";
    }
}
