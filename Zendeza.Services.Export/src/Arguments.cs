/*
 * Defines mutable argument bags, one per export kind, each carrying an output location, the
 * EegService to read from, selection criteria and the progress callback that
 * IExportServiceArguments requires. The signal exports share window, montage, matrix, derivation
 * and interval selections, while the event and analyzer exports choose a file type instead.
 * Nothing here validates input, so every property stays null or zero until a caller sets it.
 */
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Common;
using Zendeza.Services.Dto.Types;
using System;
using System.Collections.Generic;

namespace Zendeza.Services.Export
{
    public class EdfExportArguments : IExportServiceArguments
    {
        public String FilePath { get; set; }
        public EegService Service { get; set; }
        public Int32 WindowID { get; set; }
        /// <summary>
        /// Unlike the other argument classes, MontageID is nullable here, so callers may leave it
        /// unset for this export.
        /// </summary>
        public Guid? MontageID { get; set; }
        public Guid MatrixID { get; set; }
        public List<Int64> DerivationIDs { get; set; }
        public List<Interval> Intervals { get; set; }
        /// <summary>
        /// The conversion mode and the custom range travel together; the exporting service decides
        /// how the range applies to each mode.
        /// </summary>
        public ExportEdfConversionModes ConversionMode { get; set; }
        public Decimal CustomRange { get; set; }
        public Action<Int32> Progress { get; set; }
    }

    public class ExchangeExportArguments : IExportServiceArguments
    {
        /// <summary>
        /// Takes a folder rather than a file path, unlike every other argument class here.
        /// </summary>
        public String FolderPath { get; set; }
        public EegService Service { get; set; }
        public Int32 WindowID { get; set; }
        public Guid MontageID { get; set; }
        public Guid MatrixID { get; set; }
        public List<Int64> DerivationIDs { get; set; }
        public List<Interval> Intervals { get; set; }
        /// <summary>
        /// Only the exchange export carries a data filtering flag.
        /// </summary>
        public Boolean NeedsDataFiltering { get; set; }
        public Action<Int32> Progress { get; set; }
    }

    public class AsciiExportArguments : IExportServiceArguments
    {
        public String FilePath { get; set; }
        public EegService Service { get; set; }
        public Int32 WindowID { get; set; }
        public Guid MontageID { get; set; }
        public Guid MatrixID { get; set; }
        public List<Int64> DerivationIDs { get; set; }
        public List<Interval> Intervals { get; set; }
        public Action<Int32> Progress { get; set; }
    }

    public class EventExportArguments : IExportServiceArguments
    {
        public String FilePath { get; set; }
        public EegService Service { get; set; }
        public ExportFileTypes FileType { get; set; }
        public ExportSortModes SortMode { get; set; }
        public List<Interval> Intervals { get; set; }
        /// <summary>
        /// Event export adds a sort mode and a list of definition GUIDs to the shared interval
        /// selection.
        /// </summary>
        public List<Guid> DefinitionIDs { get; set; }
        public Action<Int32> Progress { get; set; }
    }

    public class AnalyzerExportArguments : IExportServiceArguments
    {
        public String FilePath { get; set; }
        public EegService Service { get; set; }
        public ExportFileTypes FileType { get; set; }
        public List<Interval> Intervals { get; set; }
        public Action<Int32> Progress { get; set; }
    }
}
