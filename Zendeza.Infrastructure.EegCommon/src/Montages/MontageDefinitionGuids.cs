/*
 * Keeps one montage ID both as a braced string and as a Guid parsed from that same string, so the
 * two forms always match.
 */
namespace Zendeza.Infrastructure.EegCommon.Montages
{
    public static class MontageDefinitionGuids
    {
        public static string AllRecordedElectrodesGuidString { get { return "{E001C331-E696-419C-8A16-E2050A6E9183}"; } }

        public static System.Guid AllRecordedElectrodesGuid = new System.Guid(AllRecordedElectrodesGuidString);
    }
}
