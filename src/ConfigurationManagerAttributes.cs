namespace JALVATOR.StationUpgrade
{
    /// <summary>
    /// Carried as the tag of a setting's description; the configuration manager reads these fields
    /// by name to order the settings and to keep the admin-only ones for the server's admins.
    /// </summary>
    internal sealed class ConfigurationManagerAttributes
    {
        public bool? IsAdminOnly;
        public int? Order;
    }
}
