namespace Zendeza.Services.Settings.Types
{
    /// <summary>
    /// Order in which the montage groups (archived, central, local) are listed.
    /// </summary>
    public enum MontageListingType
    {
        ArchivedCentralLocal,
        ArchivedLocalCentral,
        CentralArchivedLocal,
        CentralLocalArchived,
        LocalArchivedCentral,
        LocalCentralArchived
    }
}
