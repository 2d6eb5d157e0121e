/*
 * Resource folder prefixes for UI sprites. Each ends in a slash so a sprite name can be appended
 * directly, and the mini skill icons live in a subfolder of the regular skill icon folder.
 */
namespace tangent.tomrun.constant
{
    public class SpritePath
    {
        public const string CHARACTER_PORTRAIT = "Sprite/CharacterPortrait/";
        public const string COSTUME_STILL = "Sprite/CostumeStill/";
        public const string ITEM_ICON = "Sprite/ItemIcon/";
        public const string EVENT_PRODUCT_ICON = "Sprite/EventProductIcon/";
        public const string STORE_PRODUCT_ICON = "Sprite/StoreProductIcon/";
        public const string WING_PORTRAIT = "Sprite/WingPortrait/";
        public const string VEHICLE_SKILL_ICON = "Sprite/VehicleSkill/";
        public const string VEHICLE_SKILL_ICON_MINI = "Sprite/VehicleSkill/Mini/";
    }
}
