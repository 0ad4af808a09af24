/// <summary>
/// Guild hall screen of one building; GuildUiManager shows and hides it.
/// </summary>
public class StableScreen : BaseGuildHallUiScreen
{
    public override void OnChangeVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
