/*
 * A plain data holder with one ExtensionDef, its UpgradeState and three boolean flags, and no
 * behavior.
 */
namespace JALVATOR.StationUpgrade
{
    internal sealed class UpgradeRow
    {
        internal ExtensionDef Def;
        internal UpgradeState State;
        internal bool Free;
        internal bool StationMissing;
        internal bool Bought;
    }
}
