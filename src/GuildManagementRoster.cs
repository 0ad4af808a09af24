/// <summary>
/// Guild management roster screen with no behaviour beyond its base screen.
/// </summary>
public class GuildManagementRoster : BaseGuildManagementScreen
{
}
