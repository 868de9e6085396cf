/*
 * Holds the outcomes handed back by export and estimation runs: the arguments used, a success
 * flag, the exception explaining a failure and the produced file names. EstimationResult adds the
 * computed file size, sample, section and signal counts, and the digital and physical ranges and
 * resolutions.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// Object result of export service execution. 
    /// </summary>
    public class ExportResult
    {
        public IExportServiceArguments Arguments { get; set; }
        public Boolean Successful { get; set; }
        public Exception Reasoning { get; set; }
        public List<String> Files { get; set; }

        /// <summary>
        /// Starts as failed with no exception, so a result reads as unsuccessful until it is marked
        /// otherwise; Files stays null until it is assigned.
        /// </summary>
        public ExportResult()
        {
            Successful = false;
            Reasoning = null;
        }
    }

    /// <summary>
    /// Object result of Edf+ estimation service.
    /// </summary>
    public class EstimationResult
    {
        /// <summary>
        /// Has no constructor, so Successful still defaults to false and Reasoning and Files
        /// default to null.
        /// </summary>
        public IExportServiceArguments Arguments { get; set; }
        public Boolean Successful { get; set; }
        public Exception Reasoning { get; set; }
        public List<String> Files { get; set; }
        public Int32 DigitalRangeMax { get; set; }
        public Int32 DigitalRangeMin { get; set; }
        public UInt64 FileSize { get; set; }
        public UInt64 NumberOfSamples { get; set; }
        public Int32 NumberOfSections { get; set; }
        public Int32 NumberOfSignals { get; set; }
        public Decimal PhysicalRangeMax { get; set; }
        public Decimal PhysicalRangeMin { get; set; }
        public Decimal PhysicalResolution { get; set; }
        public Int32 DigitalResolution { get; set; }
    }
}
