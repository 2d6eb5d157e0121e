/// <summary>
/// Told just before its object is turned off with the tab window it belongs to.
/// </summary>
public interface INeedOnPreDisabled
{
    void OnPreDisabled();
}
