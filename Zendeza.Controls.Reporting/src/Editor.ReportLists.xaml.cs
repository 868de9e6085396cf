/*
 * Handles the editor's list and selection properties and the rich-edit events. Selecting a report
 * or model loads the matching file into richEditControl1 according to the current Operation. A new
 * model list regroups the models grid, and a new window list rebuilds the ribbon's window buttons.
 * When a report is opened, the first matching case decides whether it is read-only: the file's
 * Modifiable value, then an I/O lock, then a failed attempt on a sibling ".lock" file. Each
 * read-only case sets a ViewModel flag that later blocks the merged-data toggle. File formats are
 * detected from the first bytes of the stream rather than from the extension.
 */
using Common.Logging;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.RichEdit;
using Zendeza.Controls.Reporting.DataContext;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Services;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Controls.Reporting.ViewModel;
using Zendeza.Framework.FileOperations;
using Zendeza.Framework.FileOperations.FileLock;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Resources;
using DevExpress.Xpf.Ribbon;
using DevExpress.XtraRichEdit;

namespace Zendeza.Controls.Reporting
{
    public sealed partial class Editor : UserControl, IDisposable, IKeyboardManagement
    {
        #region ReportList
        /// <summary>
        /// Plain wrapper over ReportListProperty; setting it has no side effect in the editor.
        /// </summary>
        public List<RepElement> ReportList
        {
            get { return (List<RepElement>)GetValue(ReportListProperty); }
            set { SetValue(ReportListProperty, value); }
        }

        public RepElement SelectedReport
        {
            get { return (RepElement)GetValue(SelectedReportProperty); }
            set { SetValue(SelectedReportProperty, value); }
        }

        /// <summary>
        /// Values that are not a RepElement, including null, are ignored, so clearing the selection
        /// leaves the loaded document as it is. The file is handled before ViewModel.ReportType is
        /// updated.
        /// </summary>
        private static void SelectedReportPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Editor Field = d as Editor;
            if (Field == null) return;

            if (e.NewValue is RepElement)
            {
                var SelectedReport = (RepElement)e.NewValue;
                Field.SetReportFilePath(SelectedReport.FilePath, SelectedReport.RepType, SelectedReport.Modifiable);
                Field.ViewModel.ReportType = SelectedReport.RepType;

            }
        }

        /// <summary>
        /// Behaviour depends entirely on Operation. Depending on the case it records a path, loads
        /// a template, or opens a report with the right access level.
        /// </summary>
        private void SetReportFilePath(string path, RepType type, RepExamFileCanModify modifiable)
        {

            switch (Operation)
            {
                // Creating a report only records the chosen path, modifiability and type in a
                // fresh RepElement and moves tipoOperazione to ChooseModels. Nothing is loaded,
                // and ModelPath is left unset on the new element.
                case RepOperation.CreateReport:
                    this.ViewModel.tipoOperazione = RepOperation.ChooseModels;
                    RepElement item = new RepElement();
                    item.FilePath = path;
                    item.Modifiable = modifiable;
                    item.RepType = type;
                    this.ViewModel.selectedReport = item;
                    return;
                // Loads ViewModel.selectedReport.ModelPath as a template; the path argument is not
                // read in this branch. The later save in CustomSaveDocumentCommand writes to
                // selectedReport.FilePath.
                case RepOperation.CreateReportFromModel:
                    using (Stream stream = File.OpenRead(this.ViewModel.selectedReport.ModelPath))
                    {
                        // Always seek to the beginning before attempting to determine the format of the stream content.
                        stream.Seek(0, SeekOrigin.Begin);
                        DocumentFormat format = AutoDetermineDocumentFormat(stream);
                        // AutoDetermineDocumentFormat has consumed the first eight bytes, so the
                        // stream is rewound before the template is read from it.
                        stream.Seek(0, SeekOrigin.Begin);
                        richEditControl1.LoadDocumentTemplate(stream, format);
                        // Merged data is switched on. Field codes versus results, and field
                        // highlighting (Always or Never), then follow the ViewModel's bookmark
                        // settings.
                        richEditControl1.Options.MailMerge.ViewMergedData = true;
                        this.ViewModel.ShowFieldsCodeOrResultCommand.Execute(this.ViewModel.BookMarkWhatToShow);
                        if (this.ViewModel.BookMarkVisibility)
                        {
                            this.ViewModel.ShowFieldsVisibleCommand.Execute(DevExpress.XtraRichEdit.FieldsHighlightMode.Always);
                        }
                        else
                        {
                            this.ViewModel.ShowFieldsVisibleCommand.Execute(DevExpress.XtraRichEdit.FieldsHighlightMode.Never);
                        }
                    }
                    break;
                // OpenModel and ManageModels are handled by SetModelFilePath instead. Any
                // operation not listed also lands here and loads nothing.
                case RepOperation.OpenModel:
                case RepOperation.ManageModels:
                default:
                    // do nothing
                    break;
                // Checks run in a fixed order: ReadOnlyResource, Archived, ReadOnlyFileSystem, the
                // I/O lock, then the ".lock" file. The first match wins; for example, an archived
                // report that is also I/O-locked is shown only as archived.
                case RepOperation.OpenReport:
                    // The existing selectedReport is updated in place when there is one. The
                    // document is loaded from path in either case.
                    if (this.ViewModel.selectedReport != null)
                    {
                        this.ViewModel.selectedReport.FilePath = path;
                        this.ViewModel.selectedReport.Modifiable = modifiable;
                        this.ViewModel.selectedReport.RepType = type;
                    }
                    if ((modifiable == Types.RepExamFileCanModify.ReadOnlyResource))
                    {
                        // Date and time field updates are switched off on every read-only path,
                        // but not on the path where the lock is acquired.
                        richEditControl1.Options.Import.Doc.UpdateField.Date = false;
                        richEditControl1.Options.Import.Doc.UpdateField.Time = false;
                        // The stream is opened only to detect the format; LoadDocument then reads
                        // the file again by its path.
                        using (Stream stream = File.OpenRead(path))
                        {
                            DocumentFormat format = AutoDetermineDocumentFormat(stream);
                            richEditControl1.LoadDocument(path, format);
                        }
                        DevExpress.Xpf.Core.DXMessageBox.Show(resMgr.GetString("MsgReadOnlyResource"), applicationName,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.ViewModel.ReadOnlyResource = true;
                    }
                    else if (modifiable == Types.RepExamFileCanModify.Archived)
                    {
                        richEditControl1.Options.Import.Doc.UpdateField.Date = false;
                        richEditControl1.Options.Import.Doc.UpdateField.Time = false;
                        using (Stream stream = File.OpenRead(path))
                        {
                            DocumentFormat format = AutoDetermineDocumentFormat(stream);
                            richEditControl1.LoadDocument(path, format);
                        }
                        DevExpress.Xpf.Core.DXMessageBox.Show(resMgr.GetString("MsgArchivedReport"), applicationName,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.ViewModel.Archived = true;
                    }
                    else if (modifiable == Types.RepExamFileCanModify.ReadOnlyFileSystem)
                    {
                        richEditControl1.Options.Import.Doc.UpdateField.Date = false;
                        richEditControl1.Options.Import.Doc.UpdateField.Time = false;
                        using (Stream stream = File.OpenRead(path))
                        {
                            DocumentFormat format = AutoDetermineDocumentFormat(stream);
                            richEditControl1.LoadDocument(path, format);
                        }
                        DevExpress.Xpf.Core.DXMessageBox.Show(resMgr.GetString("MsgReadOnlyReport"), applicationName,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.ViewModel.ReadOnly = true;
                    }
                    else if (FileOperation.IsFileIoLocked(path))
                    {
                        richEditControl1.Options.Import.Doc.UpdateField.Date = false;
                        richEditControl1.Options.Import.Doc.UpdateField.Time = false;
                        // FileShare.ReadWrite allows this read to open a file that another process
                        // is holding open for writing.
                        using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            DocumentFormat format = AutoDetermineDocumentFormat(stream);
                            richEditControl1.LoadDocument(path, format);
                        }
                        DevExpress.Xpf.Core.DXMessageBox.Show(resMgr.GetString("MsgNotExclusiveAccessReport"), applicationName,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.ViewModel.NotExclusiveAccess = true;
                    }
                    else
                    {
                        // Uses the same lock-file naming as the save command: same folder and base
                        // name with ".lock". It replaces any earlier lock reference held in
                        // fileLock.
                        fileLock = SimpleFileLock.Create(Path.GetDirectoryName(path) + "\\"
                            + Path.GetFileNameWithoutExtension(path) + ".lock",
                                TimeSpan.FromMinutes(2));
                        // When the lock is acquired the report loads as editable and no flag is
                        // set. When it is not, the report is treated exactly like the
                        // not-exclusive case above.
                        if (fileLock.TryAcquireLock())
                        {
                            using (Stream stream = File.OpenRead(path))
                            {
                                DocumentFormat format = AutoDetermineDocumentFormat(stream);
                                richEditControl1.LoadDocument(path, format);
                            }
                        }
                        else
                        {
                            richEditControl1.Options.Import.Doc.UpdateField.Date = false;
                            richEditControl1.Options.Import.Doc.UpdateField.Time = false;
                            using (Stream stream = File.OpenRead(path))
                            {
                                DocumentFormat format = AutoDetermineDocumentFormat(stream);
                                richEditControl1.LoadDocument(path, format);
                            }
                            DevExpress.Xpf.Core.DXMessageBox.Show(resMgr.GetString("MsgNotExclusiveAccessReport"), applicationName,
                                                MessageBoxButton.OK, MessageBoxImage.Warning);
                            this.ViewModel.NotExclusiveAccess = true;
                        }
                    }
                    break;
            }
        }
        #endregion
        #region ReportModelList
        #region DependencyProperty
        public List<RepModelElement> ReportModelList
        {
            get { return (List<RepModelElement>)GetValue(ReportModelListProperty); }
            set { SetValue(ReportModelListProperty, value); }
        }

        /// <summary>
        /// Reads the new list through the property getter. A null list is passed on to SetModelList
        /// unchanged.
        /// </summary>
        private static void ReportModelListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Editor Field = d as Editor;
            if (Field == null) return;
            Field.SetModelList(Field.ReportModelList);

        }

        /// <summary>
        /// The ViewModel converts the list into ListaModelli, which becomes the grid's source.
        /// Setting GroupCount to 0 first means repeated calls regroup by columnType rather than
        /// adding a further group level each time.
        /// </summary>
        private void SetModelList(List<RepModelElement> ReportModelList)
        {
            this.ViewModel.ConvertToRepModelList(ReportModelList);

            this.ViewModel.SourceList = this.ViewModel.ListaModelli;

            GridModels.GroupCount = 0;
            GridModels.GroupBy(columnType, false);
        }

        #endregion DependencyProperty

        public RepModelElement SelectedReportModel
        {
            get { return (RepModelElement)GetValue(SelectedReportModelProperty); }
            set { SetValue(SelectedReportModelProperty, value); }
        }

        /// <summary>
        /// Ignores values that are not a RepModelElement. After handling the file it always sets
        /// ReportModelType to User, whatever the model itself is.
        /// </summary>
        private static void SelectedReportModelPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Editor Field = d as Editor;
            if (Field == null) return;

            if (e.NewValue is RepModelElement)
            {
                var SelectedReportModel = (RepModelElement)e.NewValue;
                Field.SetModelFilePath(SelectedReportModel.FilePath);
                Field.ViewModel.ReportModelType = RepModelType.User;

            }
        }

        /// <summary>
        /// Only ManageModels and OpenModel act here; any other operation ignores the path.
        /// </summary>
        private void SetModelFilePath(string path)
        {
            switch (Operation)
            {
                case RepOperation.ManageModels:
                    // Compares paths with exact string equality and does not stop at the first
                    // hit, so if entries are duplicated the last match becomes CurrentItem.
                    foreach (var item in ViewModel.ListaModelli)
                    {
                        if (item.FullPath == path)
                        {
                            ViewModel.CurrentItem = item;
                        }
                    }
                    break;
                case RepOperation.OpenModel:
                    // The HL7 page is hidden before loading, so it stays hidden even when the load
                    // fails.
                    pageHL7.IsVisible = false;
                    try
                    {
                        using (Stream stream = File.OpenRead(path))
                        {
                            DocumentFormat format = AutoDetermineDocumentFormat(stream);
                            richEditControl1.LoadDocument(path, format);
                        }
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat("SetModelFilePath failed: {0}", e.ToString());
                        DevExpress.Xpf.Core.DXMessageBox.Show(e.Message, applicationName,
                                            MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    break;
            }
        }
        #endregion ReportModelList

        #region ReportBlockList
        public List<RepBlockElement> ReportBlockList
        {
            get { return (List<RepBlockElement>)GetValue(ReportBlockListProperty); }
            set { SetValue(ReportBlockListProperty, value); }
        }

        private static void ReportBlockListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Editor Field = d as Editor;
            if (Field == null) return;

            Field.SetBlockList(Field.ReportBlockList);

        }

        /// <summary>
        /// Blocks are only converted by the ViewModel; the editor itself shows nothing new.
        /// </summary>
        private void SetBlockList(List<RepBlockElement> ReportBlockList)
        {
            this.ViewModel.ConvertToRepBlockList(ReportBlockList);
        }
        #endregion ReportBlockList

        #region WindowParamList
        public List<WindowParameter> WindowParamList
        {
            get { return (List<WindowParameter>)GetValue(WindowParamListProperty); }
            set { SetValue(WindowParamListProperty, value); }
        }

        /// <summary>
        /// Ignores values that are not a list, including null, so clearing the property leaves the
        /// current window buttons in place.
        /// </summary>
        private static void WindowParamListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Editor Field = d as Editor;
            if (Field == null) return;

            if (e.NewValue is List<WindowParameter>)
            {
                var SelecteWindowListUpdate = (List<WindowParameter>)e.NewValue;
                Field.SetWindowRibbonTab(SelecteWindowListUpdate);
            }
        }

        #endregion WindowParamList

        #region CommandActivateWindow

        public ICommand CommandActivateWindow
        {
            get { return (ICommand)GetValue(CommandActivateWindowProperty); }
            set { SetValue(CommandActivateWindowProperty, value); }
        }

        /// <summary>
        /// Built once per editor on first access. Each click reads CommandActivateWindow at that
        /// moment and does nothing if it is null.
        /// </summary>
        public DelegateCommand<object> CommandRibbonActivateWindow
        {
            get
            {
                if (commandRibbonActivateWindow == null)
                {
                    commandRibbonActivateWindow = new DelegateCommand<object>(
                    (value) =>
                    {
                        var command = CommandActivateWindow;
                        if (command != null)
                            command.Execute(value);
                    });
                }
                return commandRibbonActivateWindow;
            }
        }

        /// <summary>
        /// Rebuilds the group from scratch: it is cleared, then one button is added per parameter.
        /// Each button shows win.Title, is enabled from win.Enabled, and passes win.Tag as the
        /// argument to the bound command.
        /// </summary>
        private void SetWindowRibbonTab(List<WindowParameter> list)
        {
            WindowsGroup.Items.Clear();
            foreach (WindowParameter win in list)
            {
                BarButtonItem barButtonItem = new BarButtonItem
                {
                    Content = win.Title,
                    IsEnabled = win.Enabled,
                    Command = CommandRibbonActivateWindow,
                    CommandParameter = win.Tag
                };
                WindowsGroup.Items.Add(barButtonItem);
            }
        }
        #endregion CommandActivateWindow

        #region EventHandler

        /// <summary>
        /// Only the TypeModel and TypeBlock columns are affected. The values "User" and
        /// "WholeUsers" get localized captions; any other value keeps its default text.
        /// </summary>
        private void GridModels_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            string fieldName = e.Column.FieldName;
            if (fieldName == "TypeModel" || fieldName == "TypeBlock")
            {
                switch (e.Value.ToString())
                {
                    case "User":
                        e.DisplayText = resMgr.GetString("StrUser");
                        break;
                    case "WholeUsers":
                        e.DisplayText = resMgr.GetString("StrWhole");
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the exception as handled, then shows its message and logs it. No ViewModel flag is
        /// changed.
        /// </summary>
        private void richEditControl1_UnhandledException(object sender, RichEditUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            DevExpress.Xpf.Core.DXMessageBox.Show(e.Exception.Message, applicationName,
                                                  MessageBoxButton.OK, MessageBoxImage.Warning);
            log.ErrorFormat("Custom editor UnhandledException {0}: ", e.Exception.Message);
        }

        private void richEditControl1_InvalidFormatException(object sender, RichEditInvalidFormatExceptionEventArgs e)
        {
            // Two specific HResult values are skipped: no message, no log and no InvalidFormat
            // flag. Any other value is reported, and ViewModel.InvalidFormat is set to true.
            if (e.Exception.HResult != -2146233088 && e.Exception.HResult != -2147024809)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(e.Exception.Message, applicationName,
                                                      MessageBoxButton.OK, MessageBoxImage.Warning);
                log.ErrorFormat("Custom editor InvalidFormatException {0}: ", e.Exception.Message);
                this.ViewModel.InvalidFormat = true;
            }
        }

        /// <summary>
        /// Reads eight bytes from the current position and leaves the stream advanced. Streams
        /// shorter than 8 bytes give PlainText. Eight bytes equal to ole2Bytes give Doc. A first
        /// pair of 80 and 75 sends the stream to zip inspection. Otherwise the bytes are read as
        /// ASCII: "{\rtf" gives Rtf and "&lt;!" gives Html. For example, a file starting with
        /// "&lt;html&gt;" contains no "&lt;!" and is detected as PlainText.
        /// </summary>
        public DocumentFormat AutoDetermineDocumentFormat(Stream stream)
        {
            byte[] ole2Bytes = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };
            byte[] streamBytes = new byte[8];
            if (stream.Length < 8)
                return DocumentFormat.PlainText;
            stream.Read(streamBytes, 0, streamBytes.Length);
            if (streamBytes.SequenceEqual(ole2Bytes))
                return DocumentFormat.Doc;
            if (streamBytes[0] == 80 && streamBytes[1] == 75)
                return CheckZippedFileContent(stream);
            string header = Encoding.ASCII.GetString(streamBytes);
            if (header.Contains("{\\rtf"))
                return DocumentFormat.Rtf;
            if (header.Contains("<!"))
                return DocumentFormat.Html;
            return DocumentFormat.PlainText;
        }

        /// <summary>
        /// Rewinds the stream and walks the archive entries in order. The first name containing
        /// ".rels" or "document.xml" gives OpenXml, and one containing "content.xml" gives
        /// OpenDocument. So when an archive holds both kinds of name, the earlier entry decides. An
        /// archive with neither gives PlainText.
        /// </summary>
        private DocumentFormat CheckZippedFileContent(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            foreach (DevExpress.Utils.Zip.InternalZipFile file in DevExpress.Utils.Zip.InternalZipArchive.Open(stream))
            {
                if (file.FileName.Contains(".rels") || file.FileName.Contains("document.xml"))
                    return DocumentFormat.OpenXml;
                if (file.FileName.Contains("content.xml"))
                    return DocumentFormat.OpenDocument;
            }
            return DocumentFormat.PlainText;
        }

        #endregion EventHandler

        #region RichEditEventHandler
        private void richEditControl1_ModifiedChanged(object sender, EventArgs e)
        {
        }

        private void richEditControl1_ContentChanged(object sender, EventArgs e)
        {
        }

        #endregion RichEditEventHandler
    }
}
