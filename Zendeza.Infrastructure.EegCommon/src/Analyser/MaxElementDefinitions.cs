namespace Zendeza.Infrastructure.EegCommon.Analyser
{
    /// <summary>
    /// Maximum number of records of the areas of the analyser files (data file and settings file).
    /// </summary>
    public static class MaxElementDefinitions
    {
        /// <summary> Protocols in an analyser data file (one protocol is analysed per exam file). </summary>
        public const int MAX_PROTOCOLS = 1;

        /// <summary> Channels in an analyser data file. </summary>
        public const int MAX_CHANNELS = 128;

        /// <summary> Sections in an analyser data file. </summary>
        public const int MAX_SECTION = 100;

        /// <summary> Protocols in the analyser settings file. </summary>
        public const int MAX_PROTOCOLS_SETUP = 20;

        /// <summary> Channels in the analyser settings file. </summary>
        public const int MAX_CHANNELS_SETUP = 128;
    }
}
