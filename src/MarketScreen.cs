/// <summary>
/// Guild hall screen that shows or hides by toggling its own game object.
/// </summary>
public class MarketScreen : BaseGuildHallUiScreen
{
    public override void OnChangeVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
