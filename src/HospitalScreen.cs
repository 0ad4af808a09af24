/// <summary>
/// Guild hall screen of one building; GuildUiManager shows and hides it.
/// </summary>
public class HospitalScreen : BaseGuildHallUiScreen
{
    public override void OnChangeVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
