/// <summary>
/// Marks a view of the more-games promo.
/// </summary>
public interface UIMoreGame_Interface
{
}
