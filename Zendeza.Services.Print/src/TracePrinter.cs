/*
 * Sets up a WPF print dialog from a stored print setting and hands a TracePaginator to it.
 * PrintAsync first looks up the named printer among local and connected queues. It then turns the
 * stored DEVMODE bytes into a print ticket, shows the dialog if the setting asks for it, and
 * paginates using the dialog's printable area. The method returns only after PrintDocument
 * returns. Any exception is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Printing.Interop;
using System.Windows;
using System.Windows.Controls;
using Common.Logging;
using Zendeza.EegReviewX.Services;
using Zendeza.Services.Common;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Services.Print
{
    /// <summary>
    /// Prints the traces of the given intervals with the print setting: on the printer named there with its
    /// stored driver settings (DEVMODE), after the print dialog when the setting asks for it, on pages laid out
    /// by TracePaginator within the setting's margins.
    /// </summary>
    public class TracePrinter
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        private readonly EegPrintSetting printSetting;
        private readonly EegService eegService;
        private readonly int windowId;
        private readonly Guid montageId;
        private readonly Guid matrixId;
        private readonly List<Interval> intervals;

        /// <summary>
        /// Stores the arguments as given; nothing is checked until printing.
        /// </summary>
        public TracePrinter(EegPrintSetting printSetting, EegService eegService, int windowId, Guid montageId, Guid matrixId,
            List<Interval> intervals)
        {
            this.printSetting = printSetting;
            this.eegService = eegService;
            this.windowId = windowId;
            this.montageId = montageId;
            this.matrixId = matrixId;
            this.intervals = intervals;
        }

        /// <summary>
        /// Prints; false when printing failed. Cancelling the print dialog prints nothing and is no failure.
        /// </summary>
        public bool PrintAsync()
        {
            try
            {
                var dialog = new PrintDialog();
                // If there is no printer name or no match, the dialog keeps its default queue and
                // the stored DEVMODE is not applied, because the converter needs the found queue's
                // name and schema version.
                PrintQueue queue = FindPrintQueue(printSetting.PrinterName);
                if (queue != null)
                {
                    dialog.PrintQueue = queue;
                    // A null or empty DEVMODE leaves the queue's default ticket in place.
                    if (printSetting.DevModeArray != null && printSetting.DevModeArray.Length > 0)
                    {
                        using (var converter = new PrintTicketConverter(queue.FullName, queue.ClientPrintSchemaVersion))
                        {
                            dialog.PrintTicket = converter.ConvertDevModeToPrintTicket(printSetting.DevModeArray);
                        }
                    }
                }

                // A cancelled or closed dialog returns true without printing, so callers see no
                // error.
                if (printSetting.ShowPrintDialog && dialog.ShowDialog() != true)
                {
                    return true;
                }

                // The page size is read from the dialog after any changes the user made there, so
                // the chosen paper and orientation reach the paginator.
                var pageSize = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
                var margin = new Thickness(printSetting.MarginLeft, printSetting.MarginTop, printSetting.MarginRight, printSetting.MarginBottom);
                var paginator = new TracePaginator(windowId, eegService, montageId, matrixId, printSetting, pageSize, margin)
                {
                    Intervals = intervals
                };
                dialog.PrintDocument(paginator, "EEG");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including the queue lookup or the DEVMODE conversion, ends here and
                // gives false.
                log.ErrorFormat("TracePrinter->PrintAsync failed: {0}", ex.ToString());
                return false;
            }
        }

        private static PrintQueue FindPrintQueue(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                return null;
            }
            // Matching is by exact, case-sensitive queue name, and the first match wins.
            return new LocalPrintServer()
                .GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                .FirstOrDefault(q => q.Name == printerName);
        }
    }
}
