/*
 * Swaps two commands of the rich-edit control for versions that depend on the editor's ViewModel,
 * and registers the dependency properties through which a host passes data into the Editor. The
 * factory wraps an existing command factory service and hands every command id except FileSave and
 * ToggleViewMergedData to it. The save command branches on ViewModel.tipoOperazione. When a report
 * is created from a model, it writes the file and, on the first save, also takes a lock and
 * announces the new report. When a report or model is opened, it writes the document back over the
 * control's current file and sends an audit event. Most properties bind two-way by default and
 * pass changes on to static changed-callbacks.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using Zendeza.Controls.Reporting.Messages;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Services;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Controls.Reporting.ViewModel;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.FileOperations.FileLock;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Environment = System.Environment;

#endregion

namespace Zendeza.Controls.Reporting
{
    #region Class Declaration

    public sealed partial class Editor : IDisposable, IKeyboardManagement
    {
        #region Local Resource

        private class LocalizedFields
        {
        }

        #endregion

        /// <summary>
        /// Wraps the control's existing command factory. A new command object is built on each
        /// request for the two ids handled here. Every other id goes straight to the wrapped
        /// service, so that service must be non-null for the control to get those commands.
        /// </summary>
        public class CustomRichEditCommandFactoryService : IRichEditCommandFactoryService
        {
            /// <summary>
            /// The editor reference lets the created commands read and update the editor's
            /// ViewModel and its fileLock field.
            /// </summary>
            private readonly Editor editor;
            private readonly RichEditControl control;
            private readonly IRichEditCommandFactoryService service;

            public CustomRichEditCommandFactoryService(RichEditControl control,
                                                       IRichEditCommandFactoryService service,
                                                       Editor editor)
            {
                this.control = control;
                this.service = service;
                this.editor = editor;
            }

            /// <summary>
            /// Chooses a command by id. For example, FileSave yields a CustomSaveDocumentCommand
            /// bound to the same control and editor, while any other id such as Undo returns
            /// whatever service.CreateCommand gives back.
            /// </summary>
            public RichEditCommand CreateCommand(RichEditCommandId id)
            {
                if (id == RichEditCommandId.FileSave)
                    return new CustomSaveDocumentCommand(control, editor);
                if (id == RichEditCommandId.ToggleViewMergedData)
                    return new CustomViewMergedDataDocumentCommand(control, editor);
                return service.CreateCommand(id);
            }
        }

        /// <summary>
        /// A save that writes to paths taken from the ViewModel. Only operations not listed in the
        /// switch fall back to the base save behaviour.
        /// </summary>
        public class CustomSaveDocumentCommand : SaveDocumentCommand
        {
            private readonly Editor editor;

            public CustomSaveDocumentCommand(IRichEditControl control, Editor e)
                : base(control)
            {
                editor = e;
            }

            #region "ExecuteSaveAndClose"

            /// <summary>
            /// Any exception thrown by file I/O, lock creation or messaging is caught and shown as
            /// a warning. If the failure comes before Modified is reset, the document stays marked
            /// as changed.
            /// </summary>
            protected override void ExecuteCore()
            {
                try
                {

                    switch (editor.ViewModel.tipoOperazione)
                    {
                        // Creating from a model: when the target file already exists it is simply
                        // overwritten. Only the first save of a new file creates the folder,
                        // records the file name, takes the lock and sends the creation message.
                        case RepOperation.CreateReportFromModel:
                            if (File.Exists(editor.ViewModel.selectedReport.FilePath))
                            {
                                // The report is always written as OpenXml, whatever format the
                                // model template was loaded from.
                                Control.Document.SaveDocument(editor.ViewModel.selectedReport.FilePath,
                                                              DocumentFormat.OpenXml);
                                ((RichEditControl)Control).Modified = false;
                            }
                            else
                            {
                                // The parent folder of selectedReport.FilePath is created when it
                                // is absent, so the save has a folder to write into.
                                if (!Directory.Exists(Path.GetDirectoryName(editor.ViewModel.selectedReport.FilePath)))
                                    Directory.CreateDirectory(
                                        Path.GetDirectoryName(editor.ViewModel.selectedReport.FilePath));

                                Control.Document.SaveDocument(editor.ViewModel.selectedReport.FilePath,
                                                              DocumentFormat.OpenXml);
                                ((RichEditControl)Control).Modified = false;

                                ((RichEditControl)Control).Options.DocumentSaveOptions.CurrentFileName =
                                    editor.ViewModel.selectedReport.FilePath;

                                // The lock file sits beside the report with the same base name and
                                // a ".lock" extension; for example, C:\R\a.docx becomes
                                // C:\R\a.lock. It is stored on editor.fileLock so the lock
                                // reference outlives this command.
                                editor.fileLock = SimpleFileLock.Create(
                                    Path.GetDirectoryName(editor.ViewModel.selectedReport.FilePath) + "\\" +
                                    Path.GetFileNameWithoutExtension(editor.ViewModel.selectedReport.FilePath) + ".lock",
                                    TimeSpan.FromMinutes(2));
                                // The lock is requested only after the report has been written, so
                                // the folder holding the lock path already exists.
                                editor.fileLock.TryAcquireLock();

                                // Anamnesis and Report each send their own creation message
                                // carrying ViewModel.ID and false. Unknown, or any other value,
                                // sends nothing.
                                switch (editor.ViewModel.ReportType)
                                {
                                    case RepType.Unknown:
                                        break;
                                    case RepType.Anamnesis:
                                        Messenger.Default.Send(new MessageCreateNewAnamnesis(editor.ViewModel.ID, false));
                                        break;
                                    case RepType.Report:
                                        Messenger.Default.Send(new MessageCreateNewReport(editor.ViewModel.ID, false));
                                        break;
                                }
                            }

                            break;
                        // Opened report: writes back to the control's current file name. The audit
                        // URI is "Modify Report " followed by that path, sent under ReportModify.
                        case RepOperation.OpenReport:
                            Control.Document.SaveDocument(((RichEditControl)Control).Options.DocumentSaveOptions.CurrentFileName,
                                                          DocumentFormat.OpenXml);
                            ((RichEditControl)Control).Modified = false;
                            string eventUri =
                                "Modify Report " + ((RichEditControl)Control).Options.DocumentSaveOptions.CurrentFileName;
                            var arg =
                                new AuditLogInfoEventArgs((int)AuditLogEventId.ReportModify, eventUri, "Modify Report");
                            AuditLogService.Instance.SendEvent((int)AuditLogEventId.ReportModify, eventUri,
                                                               "Modify Report");
                            break;
                        // Opened model: same save as for a report, but audited under
                        // ReportModelModify with the "Modify Report Model  " prefix.
                        case RepOperation.OpenModel:
                            Control.Document.SaveDocument(((RichEditControl)Control).Options.DocumentSaveOptions.CurrentFileName,
                                                          DocumentFormat.OpenXml);
                            ((RichEditControl)Control).Modified = false;
                            eventUri = "Modify Report Model  " +
                                       ((RichEditControl)Control).Options.DocumentSaveOptions.CurrentFileName;
                            var arg2 = new AuditLogInfoEventArgs((int)AuditLogEventId.ReportModelModify, eventUri,
                                                                 "Modify Report Model ");
                            AuditLogService.Instance.SendEvent((int)AuditLogEventId.ReportModelModify, eventUri,
                                                               "Modify Report Model ");

                            break;
                        // Any other operation, for example ManageModels or ChooseModels, uses the
                        // base command's save.
                        default:
                            base.ExecuteCore();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Only a message box is shown here; the exception is not logged in this path.
                    DevExpress.Xpf.Core.DXMessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK,
                                                          MessageBoxImage.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// Toggles the merged-data view only while the document is fully editable. The four flags
        /// checked are the ones SetReportFilePath sets when a report opens read-only, archived, as
        /// a read-only resource or without exclusive access.
        /// </summary>
        public class CustomViewMergedDataDocumentCommand : ToggleViewMergedDataCommand
        {
            private readonly Editor editor;

            public CustomViewMergedDataDocumentCommand(IRichEditControl control, Editor e)
                : base(control)
            {
                editor = e;
            }

            protected override void ExecuteCore()
            {
                // All four flags must be false. If any one is true, for example Archived, the
                // toggle does nothing and gives no message.
                if (!editor.ViewModel.Archived && !editor.ViewModel.NotExclusiveAccess && !editor.ViewModel.ReadOnly && !editor.ViewModel.ReadOnlyResource)
                {
                    base.ExecuteCore();
                }
            }
        }

        #region Instance fields

        /// <summary>
        ///     Resource manager per le stringhe di localizzazione degli elementi della GUI
        /// </summary>
        private static readonly ResourceManager resMgr =
            ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// A single logger named "filelogger" is shared by every Editor instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        #endregion

        #region Dependency properties

        /// <summary>
        /// No changed-callback is attached, so setting this string does not itself trigger any
        /// action in the editor.
        /// </summary>
        public static readonly DependencyProperty ResourceConnectionStringProperty =
            DependencyProperty.Register("ResourceConnectionString", typeof(string), typeof(Editor),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Defaults to an all-zero Guid. Changes go to ResourceIDPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty ResourceIDProperty =
            DependencyProperty.Register("ResourceID", typeof(Guid), typeof(Editor),
                                        new FrameworkPropertyMetadata(new Guid(),
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ResourceIDPropertyChangedCallback));

        /// <summary>
        /// Defaults to 0. Changes go to PatientIDPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty PatientIDProperty =
            DependencyProperty.Register("PatientID", typeof(int), typeof(Editor),
                                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      PatientIDPropertyChangedCallback));

        public static readonly DependencyProperty XMLInterfaceProperty =
            DependencyProperty.Register("XMLInterface", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      XMLInterfacePropertyChangedCallback));

        /// <summary>
        /// Defaults to false. Changes go to IsAnonymizedPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsAnonymizedProperty =
            DependencyProperty.Register("IsAnonymized", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      IsAnonymizedPropertyChangedCallback));

        /// <summary>
        /// Changes go to IsRibbonMinimizedPropertyPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IsRibbonMinimizedProperty =
            DependencyProperty.Register("IsRibbonMinimized", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      IsRibbonMinimizedPropertyPropertyChangedCallback));

        public static readonly DependencyProperty BookMarkVisibilityProperty =
            DependencyProperty.Register("BookMarkVisibility", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      BookMarkVisibilityPropertyChangedCallback));

        public static readonly DependencyProperty BookMarkWhatToShowProperty =
            DependencyProperty.Register("BookMarkWhatToShow", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      BookMarkWhatToShowPropertyChangedCallback));

        /// <summary>
        /// The two information-window flags each default to false and each have their own callback.
        /// </summary>
        public static readonly DependencyProperty ShowFileInformationWindowProperty =
            DependencyProperty.Register("ShowFileInformationWindow", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ShowFileInformationWindowPropertyChangedCallback));

        public static readonly DependencyProperty ShowExamInformationWindowProperty =
            DependencyProperty.Register("ShowExamInformationWindow", typeof(bool), typeof(Editor),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ShowExamInformationWindowPropertyChangedCallback));

        /// <summary>
        /// Defaults to 0. Changes go to IDPropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty IDProperty =
            DependencyProperty.Register("ID", typeof(int), typeof(Editor),
                                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      IDPropertyChangedCallback));

        /// <summary>
        /// Defaults to OpenReport. SetReportFilePath and SetModelFilePath switch on the value
        /// current when a selection changes. The host must therefore set Operation before
        /// SelectedReport or SelectedReportModel, or the file is handled under the wrong operation.
        /// </summary>
        public static readonly DependencyProperty OperationProperty =
            DependencyProperty.Register("Operation", typeof(RepOperation), typeof(Editor),
                                        new FrameworkPropertyMetadata(RepOperation.OpenReport,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OperationPropertyChangedCallback));

        public static readonly DependencyProperty FieldsProperty =
            DependencyProperty.Register("Fields", typeof(RepFields), typeof(Editor),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      FieldsPropertyChangedCallback));

        /// <summary>
        /// Registered with plain PropertyMetadata: no callback and no two-way default binding, so
        /// assigning a new list updates nothing in the editor.
        /// </summary>
        public static readonly DependencyProperty ReportListProperty =
            DependencyProperty.Register("ReportList", typeof(List<RepElement>), typeof(Editor),
                                        new PropertyMetadata(new List<RepElement>()));

        /// <summary>
        /// A new value reaches SelectedReportPropertyChangedCallback, which loads or records the
        /// report file.
        /// </summary>
        public static readonly DependencyProperty SelectedReportProperty =
            DependencyProperty.Register("SelectedReport", typeof(RepElement), typeof(Editor),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      SelectedReportPropertyChangedCallback));

        /// <summary>
        /// A new value makes the editor rebuild the ViewModel's model list and regroup the models
        /// grid.
        /// </summary>
        public static readonly DependencyProperty ReportModelListProperty =
            DependencyProperty.Register("ReportModelList", typeof(List<RepModelElement>), typeof(Editor),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ReportModelListPropertyChangedCallback));

        public static readonly DependencyProperty SelectedReportModelProperty =
            DependencyProperty.Register("SelectedReportModel", typeof(RepModelElement), typeof(Editor),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      SelectedReportModelPropertyChangedCallback));

        /// <summary>
        /// A new value is handed to the ViewModel for conversion into its block list.
        /// </summary>
        public static readonly DependencyProperty ReportBlockListProperty =
            DependencyProperty.Register("ReportBlockList", typeof(List<RepBlockElement>), typeof(Editor),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      ReportBlockListPropertyChangedCallback));

        /// <summary>
        /// A new value rebuilds the buttons in the ribbon's Windows group.
        /// </summary>
        public static readonly DependencyProperty WindowParamListProperty =
            DependencyProperty.Register("WindowParamList", typeof(List<WindowParameter>), typeof(Editor),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      WindowParamListPropertyChangedCallback));

        /// <summary>
        /// No callback. The value is read each time a window button is clicked, so rebinding it
        /// takes effect without rebuilding the buttons.
        /// </summary>
        public static readonly DependencyProperty CommandActivateWindowProperty =
            DependencyProperty.Register("CommandActivateWindow", typeof(ICommand), typeof(Editor),
                                        new FrameworkPropertyMetadata());

        #endregion
    }

    #endregion
}
