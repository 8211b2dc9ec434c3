namespace JALVATOR.StationUpgrade
{
    /// <summary>
    /// Where one extension of a station stands for the player at it.
    /// </summary>
    internal enum UpgradeState
    {
        /// <summary>Can be bought now.</summary>
        Ready,
        /// <summary>Materials or the station needed to build it are missing.</summary>
        Short,
        /// <summary>Bought here, waiting for the station's owner to record it.</summary>
        Pending,
        /// <summary>Bought or built next to the station.</summary>
        Installed
    }
}
