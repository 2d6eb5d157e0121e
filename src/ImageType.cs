/// <summary>
/// The images of the more-games promo that can be replaced by downloaded ones.
/// </summary>
public enum ImageType
{
    BG,
    Close,
    More,
    Start,
    Icon,
    GotIt,
    Shadow,
}
