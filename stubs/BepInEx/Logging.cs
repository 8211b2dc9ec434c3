// Stand-in for the mod loader's log source (BepInEx.Logging): the plugin only stores it, so it
// writes nothing.
namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
    }
}
