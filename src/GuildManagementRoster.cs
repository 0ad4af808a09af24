/// <summary>
/// The roster tab of the company menu.
/// </summary>
public class GuildManagementRoster : BaseGuildManagementScreen
{
}
