// Stand-in for the mod library's network compatibility attribute (Jotunn.Utils): it only marks the
// plugin; there is no server here to compare mod lists with.
using System;

namespace Jotunn.Utils
{
    public enum CompatibilityLevel
    {
        ClientMustHaveMod
    }

    public enum VersionStrictness
    {
        Minor
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NetworkCompatibilityAttribute : Attribute
    {
        public NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceSameVersion) { }
    }
}
