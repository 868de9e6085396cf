/*
 * Names the settings and database files the program uses, by file name only and with no folder.
 * Callers must therefore join each name to a directory themselves. The names are plain static
 * strings, written exactly as the files are named, including the spaces in the .mdb names.
 */
namespace Zendeza.Infrastructure.EegCommon
{
    public static class SettingsFiles
    {
        //SystemMontages
        public static string SystemMontages = "systemMontages.xml";

        //ElectrodePositionConfigurations
        public static string ElectrodePositionConfigurations = "electrodePositionConfigurations.xml";

        //Analyser
        public static string AnalyserSetup = "analyserSetup.prg";

        //Events
        public static string SystemEventDefinitions = "systemEventDefinitions.xml";

        //SrcMatrixes
        public static string SystemSrcMatrixes = "systemMatrixes.xml";

        //ReductionProtocol
        public static string ReducionProtocols = "reductionProtocols.xml";

        //Patients
        public static string ResourceSystem98 = "resource system98.mdb";
        /// <summary>
        /// This differs from ResourceSystem98 only by " Default" before the extension, so both
        /// files can exist in one folder.
        /// </summary>
        public static string ResourceSystem98Default = "resource system98 Default.mdb";

        //System
        public static string SystemResources = "systemResources.xml";

        //Storage
        public static string StorageSystem98 = "Storage System98.mdb";
    }
}
