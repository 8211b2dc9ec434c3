// Stand-in for the mod library's ConfigurationManagerAttributes: carried as the tag of a setting's
// description; there is no server here that keeps admin-only settings or syncs them to players.
public class ConfigurationManagerAttributes
{
    public bool? IsAdminOnly;
    public int? Order;
}
