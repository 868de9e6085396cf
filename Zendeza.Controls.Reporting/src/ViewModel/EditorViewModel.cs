/*
 * Drives a report editor window and a file browser for report templates and text blocks, and its
 * behaviour depends on the current mode held in tipoOperazione. Commands bound by the view either
 * raise events for subscribers to act on the RichEditControl, or work here on disk files and on
 * the sourceModels and sourceBlocks collections. The file commands rebuild these collections as
 * fresh copies and publish them through ListaModelli or ListaBlocchi and then SourceList.
 * ConvertToRepModelList and ConvertToRepBlockList must fill the collections before any browse
 * command runs. Assigning tipoOperazione has side effects on the block list, and
 * LastTipoOperazione keeps the mode to return to when a block browse ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.RichEdit;
using DevExpress.Xpf.Editors;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Common.Logging;
using DevExpress.Xpf.Core;
using Zendeza.Controls.Reporting.DataContext;
using Zendeza.Controls.Reporting.Messages;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Types;
using DevExpress.Xpf.Ribbon;
using Application = System.Windows.Application;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;

using Path = System.IO.Path;
using System.Runtime.InteropServices;
using Zendeza.EegReviewX.Services;

namespace Zendeza.Controls.Reporting.ViewModel {
	public class EditorViewModel : ViewModelBase {
		/// <summary>
		/// Holds one MergeFieldName, set once by the constructor and exposed read-only through the
		/// lowercase fieldName property.
		/// </summary>
		public class MergeFieldNameInfo
		{
			private MergeFieldName _fieldName;

			public MergeFieldNameInfo(MergeFieldName fieldName)
			{
				_fieldName = fieldName;
			}

			public MergeFieldName fieldName {
				get { return _fieldName; }
			}
		}

		/// <summary>
		/// CalculateAllowedFieldsNames reads this array, but this class never assigns it, so a
		/// caller must set it first (for example from CreateMergeFieldsNamesInfo); while it is
		/// null, the foreach below throws.
		/// </summary>
		public MergeFieldNameInfo[] mergeFieldsNamesInfo;

		/// <summary>
		/// Returns a new MergeFieldName for each entry, in the same order, copying Name and
		/// DisplayName and turning a null DisplayName into an empty string; callers get copies, so
		/// changing them leaves mergeFieldsNamesInfo unchanged.
		/// </summary>
		public MergeFieldName[] CalculateAllowedFieldsNames() {
			List<MergeFieldName> Allowed = new List<MergeFieldName>();
			foreach (var info in this.mergeFieldsNamesInfo) {
				MergeFieldName mergeField = info.fieldName;
				string DisplayName = mergeField.DisplayName ?? "";
				MergeFieldName mergeFieldName = new MergeFieldName();
				mergeFieldName.DisplayName=DisplayName;
				mergeFieldName.Name=mergeField.Name;
				Allowed.Add(mergeFieldName);
			}
			return Allowed.ToArray();
		}

		/// <summary>
		/// Every user-facing message, the merge field names and the placeholder names StrNewModel
		/// and StrNewBlock come from this manager, so the placeholder names compared in
		/// OpenDocument are localized text.
		/// </summary>
		private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());


		/// <summary>
		/// Working collections behind ListaModelli and ListaBlocchi; the file commands replace them
		/// with copies, and the Convert methods clear them in place.
		/// </summary>
		ObservableCollection<CardWinExplorerFileSource> sourceModels = new ObservableCollection<CardWinExplorerFileSource>();
		ObservableCollection<CardWinExplorerFileSource> sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>();

		/// <summary>
		/// One static logger shared by all instances.
		/// </summary>
		static readonly ILog log = LogManager.GetLogger("filelogger");

		/// <summary>
		/// Turns a raw field name into readable text: '_' and '.' become spaces, then a space goes
		/// before each uppercase letter that follows a lowercase one. Example: "Exam_RecordingDate"
		/// becomes "Exam RecordingDate" and then "Exam Recording Date". Runs of capitals are not
		/// split, so "ID1" stays "ID1". prevSymbol starts as a space, so the first character never
		/// gets a space before it. A null input throws at the first Replace.
		/// </summary>
		private string CreateDisplayName(string fieldName) {
			fieldName = fieldName.Replace('_', ' ');
			fieldName = fieldName.Replace('.', ' ');
			char prevSymbol = ' ';
			int fieldNameLength = fieldName.Length;
			StringBuilder displayingName = new StringBuilder(fieldNameLength);
			for (int i = 0; i < fieldNameLength; i++) {
				char ch = fieldName[i];
				if (Char.IsLower(prevSymbol) && Char.IsUpper(ch)) {
					displayingName.Append(' ');
				}
				displayingName.Append(ch);
				prevSymbol = ch;
			}
			return displayingName.ToString();
		}

		/// <summary>
		/// The raw name becomes the MergeFieldName's Name and the spaced form its display text.
		/// </summary>
		private MergeFieldNameInfo CreateMergeFieldNameInfo(string fieldName) {
			string mergeFieldName = CreateDisplayName(fieldName);
			return new MergeFieldNameInfo(new MergeFieldName(fieldName, mergeFieldName));
		}

		/// <summary>
		/// Field names come from resource strings, so they follow the UI language; the array keeps
		/// the listed order. A subclass can override this method to supply a different set.
		/// </summary>
		protected internal virtual MergeFieldNameInfo[] CreateMergeFieldsNamesInfo() {
			return new List<MergeFieldNameInfo> {
				CreateMergeFieldNameInfo(resMgr.GetString("StrLastName")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrFirstName")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrBirthdate")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrInfo")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrMaiden")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrStreet")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrCity")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrCountry")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrProvince")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrZip")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrTelephoneHome")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrTelephoneWork")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrSex")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrHeight")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrWeight")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrInsuranceNumber")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrInsuranceCompany")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrDoctor")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrHospital")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrMarker")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrID1")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrID2")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamCode")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamDoctor")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamTechnician")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamHospital")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamComment")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamRecordingDate")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrPatientComment")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamMarker")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrExamRequiring")),
				CreateMergeFieldNameInfo(resMgr.GetString("StrConclusions"))
		   }.ToArray();
		}

		/// <summary>
		/// Caption for every message box; it stays null in design mode because the constructor then
		/// skips the settings lookup.
		/// </summary>
		private string applicationName;

		public EditorViewModel() {
			log.Debug("Editor ViewModel ctor");
			// The design-mode check keeps the designer from resolving ISettingsService through
			// IocServiceContainer.
			if (!DesignerProperties.GetIsInDesignMode(new DependencyObject())) {
				ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();
				this.applicationName = settingsService.GetApplicationName();
			}
		}

		/// <summary>
		/// These services are looked up again through GetService on every access, so they work only
		/// once the view has registered them with this view-model.
		/// </summary>
		private IMessageBoxService MessageBoxService { get { return GetService<IMessageBoxService>(); } }
		private IOpenFileDialogService OpenFileDialogService { get { return GetService<IOpenFileDialogService>(); } }
		private ISaveFileDialogService SaveFileDialogService { get { return GetService<ISaveFileDialogService>(); } }
		public IDialogService dialogService { get { return GetService<IDialogService>(); } }

		public event EventHandler<EditValueChangedEventArgs> formatFontBackColorEditValueChanged;
		/// <summary>
		/// Each On... method copies the event into a local before testing it, so a handler removed
		/// between the null test and the call cannot cause a null invocation.
		/// </summary>
		protected void OnFormatFontBackColorEditValueChanged(object parameter) {
			var handler = formatFontBackColorEditValueChanged;
			if (handler != null) {
				// The old value is passed as null and the command parameter becomes the new value.
				handler(this, new EditValueChangedEventArgs(null, parameter));
			}
		}

		public event EventHandler richeditLoaded;
		protected void OnRichEditLoaded() {
			EventHandler handler = richeditLoaded;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		public event EventHandler richeditUnloaded;
		protected void OnRichEditUnloaded() {
			EventHandler handler = richeditUnloaded;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		public event EventHandler<CustomizeMergeFieldsEventArgs> richEditCustomizeMergeFields;
		protected void OnRichEditCustomizeMergeFields() {
			EventHandler<CustomizeMergeFieldsEventArgs> handler = richEditCustomizeMergeFields;
			if (handler != null) {
				handler(this, new CustomizeMergeFieldsEventArgs());
			}
		}
		public event EventHandler richEditSelectionChanged;
		protected void OnRichEditSelectionChanged() {
			EventHandler handler = richEditSelectionChanged;
			if (handler != null) {
				handler(this, new CustomizeMergeFieldsEventArgs());
			}
		}
		public event EventHandler<PopupMenuShowingEventArgs> richEditPopupMenuShowing;
		protected void OnRichEditPopupMenuShowing(PopupMenuShowingEventArgs parameter) {
			EventHandler<PopupMenuShowingEventArgs> handler = richEditPopupMenuShowing;
			if (handler != null) {
				handler(this, parameter);
			}
		}
		public event EventHandler ExportPDF;
		protected void OnExportPDF() {
			EventHandler handler = ExportPDF;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler RequestClose;
		protected void OnRequestClose() {
			EventHandler handler = RequestClose;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler InsertDateTime;
		protected void OnInsertDateTime() {
			EventHandler handler = InsertDateTime;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<FieldsHighlightMode> ShowFieldsVisible;
		protected void OnShowFieldsVisible(FieldsHighlightMode parameter) {
			EventHandler<FieldsHighlightMode> handler = ShowFieldsVisible;
			if (handler != null) {
				handler(this, parameter);
			}
		}

		public event EventHandler ShowFieldsCode;
		protected void OnShowFieldsCode() {
			EventHandler handler = ShowFieldsCode;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler ShowFieldsResult;
		protected void OnShowFieldsResult() {
			EventHandler handler = ShowFieldsResult;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Carries the full path of a block file to InsertBlock and ModifyBlock subscribers.
		/// </summary>
		public class BlocksEventArgs:EventArgs
		{
			public string path { get; set; }
		}

		public event EventHandler<BlocksEventArgs> InsertBlock;
		protected void OnInsertBlock(string pathname) {
			EventHandler<BlocksEventArgs> handler = InsertBlock;
			if (handler != null) {
				handler(this, new BlocksEventArgs() { path = pathname });
			}
		}

		public event EventHandler CopyToBlock;
		protected void OnCopyToBlock() {
			EventHandler handler = CopyToBlock;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<BlocksEventArgs> ModifyBlock;
		protected void OnModifyBlock(string pathname) {
			EventHandler<BlocksEventArgs> handler = ModifyBlock;
			if (handler != null) {
				handler(this, new BlocksEventArgs() { path = pathname });
			}
		}

		public event EventHandler Hl7ExportFlag;
		protected void OnHl7ExportFlag() {
			EventHandler handler = Hl7ExportFlag;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler Hl7ExportPDF;
		protected void OnHl7ExportPDF() {
			EventHandler handler = Hl7ExportPDF;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler Hl7ExportTXT;
		protected void OnHl7ExportTXT() {
			EventHandler handler = Hl7ExportTXT;
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Every read of a command property builds a new DelegateCommand; with no CanExecute
		/// delegate, this one is always enabled.
		/// </summary>
		public ICommand ExportPDFCommand {
			get {
				return new DelegateCommand(() => this.OnExportPDF());
			}
		}

		public ICommand SetUpCommand {
			get {
				return new DelegateCommand(() => {

				});
			}
		}
		/// <summary>
		/// Handles close by mode. In the document and model modes it raises RequestClose, and in
		/// CreateReport it does nothing. While blocks are being browsed it only goes back to
		/// LastTipoOperazione, which also runs the tipoOperazione setter's side effects for that
		/// mode. Modes not listed have no effect.
		/// </summary>
		public ICommand CloseWithEventCommand {
			get {
				return new DelegateCommand(() => {
					switch (this.tipoOperazione)
					{
						case RepOperation.OpenReport:
						case RepOperation.ManageModels:
						case RepOperation.CreateReportFromModel:
						case RepOperation.ChooseModels:
						case RepOperation.OpenModel:
							this.OnRequestClose();
						break;
						case RepOperation.CreateReport:
							break;
						case RepOperation.OpenBlocks:
						case RepOperation.SaveBlocks:
							this.tipoOperazione = this.LastTipoOperazione;
							break;
					}
				});
			}
		}

		/// <summary>
		/// Broadcasts MessageHaveToClose through the default Messenger to whoever registered for
		/// it, whatever the current mode.
		/// </summary>
		public ICommand CloseWithMessageCommand {
			get {
				return new DelegateCommand(() => {
					Messenger.Default.Send(new MessageHaveToClose());
				});
			}
		}

		/// <summary>
		/// The parameter must be the Editor view, or the cast throws. Nothing happens unless the
		/// control reports unsaved changes.
		/// </summary>
		public ICommand CloseXCommand {
			get {
				return DelegateCommandFactory.Create((parameter) => {
					log.Info("Editor closing with X");
					log.Debug("Editor closing with X");
					Editor viewEditor=(Editor)parameter;
					global::DevExpress.Xpf.RichEdit.RichEditControl richEditControl1=viewEditor.richEditControl1;
					if (richEditControl1.Modified)
					{
						log.Debug("Some Changes exist");
						// The && chain short-circuits, so the Yes/No prompt appears only when none
						// of Archived, NotExclusiveAccess, ReadOnly or ReadOnlyResource is set;
						// otherwise the changes are left unsaved without asking.
						if (!this.Archived && !this.NotExclusiveAccess && !this.ReadOnly && !this.ReadOnlyResource && this.MessageBoxService.ShowMessage(this.resMgr.GetString("MsgSaveChanges"), this.applicationName, MessageButton.YesNo) == MessageResult.Yes)
						{
							log.Debug("Saving Changes");
							try
							{
								// If the document already has a file on disk, it is overwritten in
								// OpenXml format whatever its extension. An audit event follows
								// only in OpenReport (code 35) or OpenModel (code 37); other
								// modes save silently.
								string currentPath = richEditControl1.Options.DocumentSaveOptions.CurrentFileName;
								if (File.Exists(currentPath))
								{
									richEditControl1.SaveDocument(richEditControl1.Options.DocumentSaveOptions.CurrentFileName, DocumentFormat.OpenXml);
									// Clearing Modified stops a later close from asking again.
									richEditControl1.Modified = false;
									if (tipoOperazione == RepOperation.OpenReport)
									{
										string text = "Modify Report " + richEditControl1.Options.DocumentSaveOptions.CurrentFileName;
										AuditLogService.Instance.SendEvent(35, text, "Modify Report");
									}
									else if (tipoOperazione == RepOperation.OpenModel)
									{
										string eventStr = "Modify Report Model  " + Path.GetFileNameWithoutExtension(richEditControl1.Options.DocumentSaveOptions.CurrentFileName);
										AuditLogService.Instance.SendEvent(37, eventStr, "Modify Report Model ");
									}
								}
								else
								{
									// The document has no file yet, so it goes to
									// selectedReport.FilePath, creating the folder if needed;
									// selectedReport must be set, or the exception lands in the
									// catch below.
									if (!Directory.Exists(Path.GetDirectoryName(selectedReport.FilePath)))
									{
										Directory.CreateDirectory(Path.GetDirectoryName(selectedReport.FilePath));
									}
									richEditControl1.SaveDocument(selectedReport.FilePath, DocumentFormat.OpenXml);
									richEditControl1.Modified = false;
									// Recording the new path as CurrentFileName makes the next
									// save take the overwrite branch above.
									viewEditor.richEditControl1.Options.DocumentSaveOptions.CurrentFileName = selectedReport.FilePath;
									// Announces the newly created file with ID through the
									// Messenger, choosing the message by ReportType; Unknown sends
									// nothing.
									switch (this.ReportType)
									{
									case RepType.Unknown:
										break;
									case RepType.Anamnesis:
										Messenger.Default.Send(new MessageCreateNewAnamnesis(this.ID, true));
										break;
									case RepType.Report:
										Messenger.Default.Send(new MessageCreateNewReport(this.ID, true));
										break;
									}
								}
							}
							catch (Exception ex)
							{
								// Any failure is logged and shown to the user, and the command
								// returns normally.
								log.ErrorFormat("Error in saving changes: {0} ", ex.Message);
								this.MessageBoxService.ShowMessage(ex.Message, this.applicationName, MessageButton.OK, MessageIcon.Exclamation);
							}
							log.Debug("Changes saved");
						}
					}
				});
			}
		}

		/// <summary>
		/// Closes the window only in the modes that open a document, and only when InvalidFormat or
		/// AlreadyUsedBy is set.
		/// </summary>
		public ICommand CloseIfNecessaryCommand {
			get {
				return new DelegateCommand(() => {
					switch (this.tipoOperazione)
					{
						case RepOperation.CreateReport:
						case RepOperation.OpenModel:
						case RepOperation.CreateReportFromModel:
							if (this.InvalidFormat || this.AlreadyUsedBy)
							{
								this.OnRequestClose();
							}
							break;
					}
				});
			}
		}

		public ICommand ShowFieldsCodeOrResultCommand {
			get {
				return DelegateCommandFactory.Create((parameter) => {
					// The parameter must be a boxed bool: true shows field results and false shows
					// field codes; null throws on unboxing.
					if ((bool)parameter)
					{
						this.OnShowFieldsResult();
					}
					else
					{
						this.OnShowFieldsCode();
					}
				});
			}
		}
		public ICommand ShowFieldsVisibleCommand {
			get {
				// The generic factory converts the command parameter to FieldsHighlightMode before
				// the event is raised.
				return DelegateCommandFactory.Create<FieldsHighlightMode>((parameter) => {
					this.OnShowFieldsVisible(parameter);
				});
			}
		}

		public ICommand InsertFieldsCommand { get { return DelegateCommandFactory.Create((parameter) => {
		}); } }
		public ICommand InsertDateTimeCommand { get { return DelegateCommandFactory.Create((parameter) => { OnInsertDateTime(); }); } }

		public ICommand InsertBlockCommand {
			get {
				return DelegateCommandFactory.Create(() => {
					// The order matters. The current mode goes into LastTipoOperazione before the
					// switch, because OpenDocument and CloseWithEventCommand go back to it.
					// Assigning OpenBlocks last runs the setter's list handling, which then
					// republishes SourceList.
					this.SourceList = this.ListaBlocchi;
					this.LastTipoOperazione = this.tipoOperazione;
					this.tipoOperazione = RepOperation.OpenBlocks;
				});
			}
		}
		public ICommand CopyToBlockCommand {
			get {
				return DelegateCommandFactory.Create(() => {
					OnCopyToBlock();
				});
			}
		}
		public ICommand ExportHl7FlagCommand {
			get {
				return DelegateCommandFactory.Create(() => {
					OnHl7ExportFlag();
				});
			}
		}
		public ICommand ExportHl7TXTCommand {
			get {
				return DelegateCommandFactory.Create(() => {
					OnHl7ExportTXT();
				});
			}
		}
		public ICommand ExportHl7PDFCommand {
			get {
				return DelegateCommandFactory.Create(() => {
					OnHl7ExportPDF();
				});
			}
		}

		#region commandsFormatFontBackColor

		public ICommand FormatFontBackColorEditValueChanged {
			get {
				return new DelegateCommand<object>((parameter) => {
					OnFormatFontBackColorEditValueChanged(parameter);
				}
				);
			}
		}

		#endregion commandsFormatFontBackColor

		#region RichEditControl events commands

		public ICommand RichEditLoaded {
			get {
				return new DelegateCommand(() => {
					OnRichEditLoaded();
				});
			}
		}
		public ICommand RichEditUnloaded {
			get {
				return new DelegateCommand(() => {
					OnRichEditUnloaded();
				});
			}
		}
		public ICommand RichEditCustomizeMergeFields {
			get {
				return new DelegateCommand(() => {
					OnRichEditCustomizeMergeFields();
				});
			}
		}
		public ICommand RichEditSelectionChanged {
			get {
				return new DelegateCommand(() => {
					OnRichEditSelectionChanged();
				});
			}
		}
		public ICommand RichEditPopupMenuShowing {
			get {
				return new DelegateCommand<PopupMenuShowingEventArgs>((parameter) => {
					OnRichEditPopupMenuShowing(parameter);
				}
				);
			}
		}

		#endregion RichEditControl events commands

		/// <summary>
		/// The item selected in the browser; every file command's CanExecute tests it for null, and
		/// their bodies read it.
		/// </summary>
		public CardWinExplorerFileSource CurrentItem { get { return GetProperty(() => CurrentItem); } set { SetProperty(() => CurrentItem, value); } }
		public ICommand OpenDocumentCommand { get { return new DelegateCommand(() => OpenDocument(CurrentItem), () => CurrentItem != null); } }

		/// <summary>
		/// Acts only on file entries that are not the two placeholder rows, whose names are
		/// compared with the localized StrNewModel and StrNewBlock strings. A null element throws,
		/// which the command's CanExecute prevents.
		/// </summary>
		public void OpenDocument(CardWinExplorerFileSource element) {
			if (element.Type == CardWinExplorerFileSource.TypeElement.File && element.FileName != this.resMgr.GetString("StrNewModel") && element.FileName != this.resMgr.GetString("StrNewBlock")) {
				switch(tipoOperazione)
				{
					case RepOperation.ManageModels:
						// Saving the mode first lets CloseWithEventCommand and similar code return
						// to the browse mode later.
						LastTipoOperazione = tipoOperazione;
						tipoOperazione = RepOperation.OpenModel;
						selectedReportModel = new RepModelElement() {
							FilePath = element.FullPath,
							RepModelType = element.TypeModel
						};
						log.InfoFormat("opened model {0}",element.FullPath);
						break;
					case RepOperation.ChooseModels:
						LastTipoOperazione = tipoOperazione;
						tipoOperazione = RepOperation.CreateReportFromModel;
						// Keeps the target path, type and Modifiable flag of the existing
						// selectedReport and adds the chosen template path, so selectedReport must
						// already be set in ChooseModels.
						selectedReport=new RepElement(selectedReport.FilePath,element.FullPath,selectedReport.RepType,selectedReport.Modifiable);
						break;
					case RepOperation.CreateReportFromModel:
					case RepOperation.OpenModel:
						break;
					case RepOperation.SaveBlocks:
						// Block browsing ends after one pick: subscribers get the path, and the
						// mode returns to the one saved when browsing began.
						this.OnModifyBlock(element.FullPath);
						this.tipoOperazione = this.LastTipoOperazione;
						break;
					case RepOperation.OpenBlocks:
						this.OnInsertBlock(element.FullPath);
						this.tipoOperazione = this.LastTipoOperazione;
						break;
				}

			}
		}

		public ICommand DeleteCommand { get { return new DelegateCommand(Delete, () => CurrentItem != null); } }

		/// <summary>
		/// Deletes the selected template or block file after confirmation. Errors are only logged,
		/// not shown to the user.
		/// </summary>
		void Delete() {

			switch (this.tipoOperazione)
			{
				case RepOperation.ManageModels:
					{
						if (sourceModels != null)
						{
							// A new collection instance is needed because SetProperty raises no
							// change notification when the same reference is assigned again. The
							// copy is republished even when the user answers No.
							sourceModels = new ObservableCollection<CardWinExplorerFileSource>(sourceModels);
							if (MessageBoxService.ShowMessage(this.resMgr.GetString("MsgDeleteReportModelConfirmation"), this.applicationName, MessageButton.YesNo) == MessageResult.Yes) {
								try {
									string p = CurrentItem.FullPath;
									sourceModels.Remove(CurrentItem);
									File.Delete(p);
									log.InfoFormat("deleted model {0}", p);

									string eventStr = "Delete Report Model  " + CurrentItem.FileName;
									// Template deletions send audit event 36; block deletions send
									// no audit event.
									AuditLogService.Instance.SendEvent(36, eventStr, "Delete Report Model");
								}
								catch(Exception ex) {
									log.ErrorFormat("error in deleting model {0}", ex.ToString());
								}
							}
							this.ListaModelli = sourceModels;
							this.SourceList = this.ListaModelli;
						}
				}
				break;
				case RepOperation.SaveBlocks:
					{
						if (sourceBlocks != null)
						{
							sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>(sourceBlocks);
							if (MessageBoxService.ShowMessage(this.resMgr.GetString("MsgDeleteReportBlockConfirmation"), this.applicationName, MessageButton.YesNo) == MessageResult.Yes) {
								try {
									string p = CurrentItem.FullPath;
									sourceBlocks.Remove(CurrentItem);
									File.Delete(p);
									log.InfoFormat("deleted block {0}", p);
								}
								catch(Exception ex) {
									log.ErrorFormat("error in deleting block {0}", ex.ToString());
								}
							}
							this.ListaBlocchi = sourceBlocks;
							// Assigning SaveBlocks again runs the setter, which puts the
							// placeholder rows back at the top of the new copy when they are
							// missing.
							this.tipoOperazione = RepOperation.SaveBlocks;
							this.SourceList = this.ListaBlocchi;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Returns the first name not taken on disk, adding or raising a "(n)" suffix before the
		/// extension. Example: if "Rep.doc" exists, it tries "Rep(1).doc"; if that exists too, it
		/// replaces "(1).doc" with "(2).doc", and so on. A path that does not exist comes back
		/// unchanged. Callers always pass a path ending in ".doc", so the extension is never empty.
		/// </summary>
		private string getNextFileName(string fileName) {
			string extension = Path.GetExtension(fileName);
			int Index = 0;
			while (File.Exists(fileName)) {
				if (Index == 0) {
					fileName = fileName.Replace(extension, "(" + ++Index + ")" + extension);
				} else {
					fileName = fileName.Replace("(" + Index + ")" + extension, "(" + ++Index + ")" + extension);
				}
			}
			return fileName;
		}

		public ICommand DuplicateUserCommand { get { return new DelegateCommand(DuplicateUser, () => CurrentItem != null); } }

		void DuplicateUser() {
			switch (this.tipoOperazione)
			{
				case RepOperation.ManageModels:
					{
						if (sourceModels != null)
						{
							sourceModels = new ObservableCollection<CardWinExplorerFileSource>(sourceModels);
							// The path goes into a sibling Users folder and is always named
							// ".doc". Example: "C:\R\Whole\Letter.docx" gives
							// "C:\R\Whole\..\Users\Letter.doc", which resolves to
							// "C:\R\Users\Letter.doc" and is then numbered if already taken.
							string p = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(CurrentItem.FullPath) + "\\..\\Users\\" + Path.GetFileNameWithoutExtension(CurrentItem.FullPath) + ".doc")));

							try {
								// The bytes are copied unchanged and only the extension is forced
								// to .doc. The entry of type User is added only after the copy
								// succeeds.
								File.Copy(CurrentItem.FullPath,p);
								sourceModels.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, RepModelType.User, CardWinExplorerIconManager.SizeIcon.Medium,CurrentItem.Size));
								log.InfoFormat("duplicated model {0}", p);
							}catch(Exception ex) {
								log.ErrorFormat("error in duplicating model {0} ",ex.ToString());
							}

							this.ListaModelli = sourceModels;
							this.SourceList = this.ListaModelli;
						}
					}
					break;
				case RepOperation.SaveBlocks:
					{
						if (sourceBlocks != null)
						{
							sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>(sourceBlocks);
							// The same Users-folder naming as for templates; the copy becomes a
							// block of type User.
							string p = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(CurrentItem.FullPath) + "\\..\\Users\\" + Path.GetFileNameWithoutExtension(CurrentItem.FullPath) + ".doc")));
							try {
								File.Copy(CurrentItem.FullPath, p);
								sourceBlocks.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, RepBlockType.User, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
								log.InfoFormat("duplicated block {0}", p);
							}catch(Exception ex) {
								log.ErrorFormat("error in duplicating block {0}", ex.ToString());
							}

							this.ListaBlocchi = sourceBlocks;
							this.tipoOperazione = RepOperation.SaveBlocks;
							this.SourceList = this.ListaBlocchi;
						}
					}
					break;
			}
		}

		public ICommand DuplicateWholeCommand { get { return new DelegateCommand(DuplicateWhole, () => CurrentItem != null); } }

		/// <summary>
		/// Works like DuplicateUser but writes into the sibling Whole folder and marks the copy as
		/// WholeUsers.
		/// </summary>
		void DuplicateWhole() {
			switch (this.tipoOperazione)
			{
				case RepOperation.ManageModels:
					{
						if (sourceModels != null)
						{
							sourceModels = new ObservableCollection<CardWinExplorerFileSource>(sourceModels);
							string p = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(CurrentItem.FullPath) + "\\..\\Whole\\" + Path.GetFileNameWithoutExtension(CurrentItem.FullPath) + ".doc")));
							try {
								File.Copy(CurrentItem.FullPath, p);
								sourceModels.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, RepModelType.WholeUsers, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
								log.InfoFormat("duplicated model {0}", p);
							}catch(Exception ex) {
								log.ErrorFormat("error in duplicating model {0}", ex.ToString());
							}
							this.ListaModelli = sourceModels;
							this.SourceList = this.ListaModelli;
						}
					}
					break;
				case RepOperation.SaveBlocks:
					{
						if (sourceBlocks != null)
						{
							sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>(sourceBlocks);
							string p = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(CurrentItem.FullPath) + "\\..\\Whole\\" + Path.GetFileNameWithoutExtension(CurrentItem.FullPath) + ".doc")));
							try {
								File.Copy(CurrentItem.FullPath, p);
								sourceBlocks.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, RepBlockType.WholeUsers, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
								log.InfoFormat("duplicated block {0}", p);
							}catch(Exception ex) {
								log.ErrorFormat("error in duplicating block {0}", ex.ToString());
							}
							this.ListaBlocchi = sourceBlocks;
							this.tipoOperazione = RepOperation.SaveBlocks;
							this.SourceList = this.ListaBlocchi;
						}
					}
					break;
			}
		}

		public ICommand DuplicateNew { get { return new DelegateCommand(Duplicate, () => CurrentItem != null); } }

		/// <summary>
		/// Creates a new empty file of the same kind as the selected item rather than copying its
		/// content. The selected item's type picks the Users or Whole folder, and the new name is
		/// taken from the item's file name.
		/// </summary>
		void Duplicate() {
			switch (this.tipoOperazione)
			{
				case RepOperation.ManageModels:
					{
						if (sourceModels != null)
						{
							sourceModels = new ObservableCollection<CardWinExplorerFileSource>(sourceModels);
							string pref;
							string s = CurrentItem.FullPath;
							// Adds ".doc" to a path without an extension, such as a placeholder
							// row whose name has no dot, so the name logic below gets a file name
							// to work from. Example: "C:\R\Whole\NewModel" gives
							// "C:\R\Whole\NewModel.doc", or "NewModel(1).doc" if that name is
							// taken.
							if (Path.GetExtension(s) == "") {
								s = s + ".doc";
							}
							if (CurrentItem.TypeModel == RepModelType.User) {
								pref = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(s) + "\\..\\Users\\" + Path.GetFileNameWithoutExtension(s) + ".doc")));

								sourceModels.Add(new CardWinExplorerFileSource(pref, CurrentItem.Type, RepModelType.User, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
								log.InfoFormat("new model created {0}", pref);
							} else {
								pref = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(s) + "\\..\\Whole\\" + Path.GetFileNameWithoutExtension(s) + ".doc")));

								sourceModels.Add(new CardWinExplorerFileSource(pref, CurrentItem.Type, RepModelType.WholeUsers, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
								log.InfoFormat("new model created {0}", pref);
							}
							try {
								// Templates get a blank rich-text document saved in OpenXml
								// format, so the new file opens in the editor.
								RichEditDocumentServer newDocumentWholeModel = new RichEditDocumentServer();
								newDocumentWholeModel.CreateNewDocument(false);
								newDocumentWholeModel.SaveDocument(pref, DocumentFormat.OpenXml);
								newDocumentWholeModel.Dispose();
							}
							catch(Exception ex) {
								log.ErrorFormat("error in creating new model {0}", ex.ToString());
							}
							this.ListaModelli = sourceModels;
							this.SourceList = this.ListaModelli;
						}
					}
					break;
				case RepOperation.SaveBlocks:
					{
						if (sourceBlocks != null)
						{
							sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>(sourceBlocks);
							string pref;
							string s = CurrentItem.FullPath;
							if (Path.GetExtension(s) == "") {
								s = s + ".doc";
							}
							if (CurrentItem.TypeBlock == RepBlockType.User) {
								pref = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(s) + "\\..\\Users\\" + Path.GetFileNameWithoutExtension(s) + ".doc")));

								sourceBlocks.Add(new CardWinExplorerFileSource(pref, CurrentItem.Type, RepBlockType.User, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
							} else {
								pref = Path.GetFullPath(getNextFileName(Path.GetFullPath(Path.GetDirectoryName(s) + "\\..\\Whole\\" + Path.GetFileNameWithoutExtension(s) + ".doc")));

								sourceBlocks.Add(new CardWinExplorerFileSource(pref, CurrentItem.Type, RepBlockType.WholeUsers, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
							}
							try {
								// Blocks get a zero-byte file; File.Create returns an open stream,
								// which must be disposed so the file is not left locked.
								File.Create(pref).Dispose();
								log.InfoFormat("new block created {0}", pref);
							}catch(Exception ex) {
								log.ErrorFormat("error in creating new block {0}", ex.ToString());
							}
							this.ListaBlocchi = sourceBlocks;
							this.tipoOperazione = RepOperation.SaveBlocks;
							this.SourceList = this.ListaBlocchi;
						}
					}
					break;
			}
		}

		public ICommand RenameCommand { get { return new DelegateCommand(Rename, () => CurrentItem != null); } }

		/// <summary>
		/// The new name is read from CurrentItem.FileNameWithoutExtension, while
		/// CurrentItem.FullPath still names the current file. An empty name is refused with a
		/// message.
		/// </summary>
		void Rename() {
			if (CurrentItem.FileNameWithoutExtension == string.Empty) {
				MessageBoxService.ShowMessage(this.resMgr.GetString("MsgEmptyName"), this.applicationName, MessageButton.OK);
				return;
			}
			switch (this.tipoOperazione)
			{
				case RepOperation.ManageModels:
					{
						if (sourceModels != null) {
							sourceModels = new ObservableCollection<CardWinExplorerFileSource>(sourceModels);
							var pathDirectory = Directory.GetParent(CurrentItem.FullPath);
							// The target is the same folder plus the new name plus ".doc".
							// Example: "C:\R\Users\Old.doc" renamed to "New" gives
							// "C:\R\Users\New.doc". Renaming to the current name finds the file
							// already there and only logs it.
							string p = pathDirectory?.ToString() + "\\" + CurrentItem.FileNameWithoutExtension + ".doc";
							try {
								p = Path.GetFullPath(p);
								if (!File.Exists(p)) {
									// Copy then delete stands in for a move. The new entry keeps
									// the old type and size and is added before the old entry is
									// removed.
									File.Copy(CurrentItem.FullPath, p);
									File.Delete(CurrentItem.FullPath);
									sourceModels.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, CurrentItem.TypeModel, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
									sourceModels.Remove(CurrentItem);
									this.ListaModelli = sourceModels;
									this.SourceList = this.ListaModelli;
									log.InfoFormat("model renamed {0}", p);
								} else {
									log.InfoFormat("Model {0} already exists.", p);
								}
							}catch(Exception ex) {
								log.ErrorFormat("error in renaming model {0}", ex.ToString());
							}
						}
					}
				break;
				case RepOperation.SaveBlocks:
					{
						if (sourceBlocks != null)
						{
							sourceBlocks = new ObservableCollection<CardWinExplorerFileSource>(sourceBlocks);
							var pathDirectory = Directory.GetParent(CurrentItem.FullPath);
							string p = pathDirectory?.ToString() + "\\" + CurrentItem.FileNameWithoutExtension + ".doc";
							try {
								p = Path.GetFullPath(p);
								if (!File.Exists(p)) {
									File.Copy(CurrentItem.FullPath, p);
									File.Delete(CurrentItem.FullPath);
									// The same copy, delete and swap as for templates, followed by
									// the setter run that puts back missing placeholder rows.
									sourceBlocks.Add(new CardWinExplorerFileSource(p, CurrentItem.Type, CurrentItem.TypeBlock, CardWinExplorerIconManager.SizeIcon.Medium, CurrentItem.Size));
									sourceBlocks.Remove(CurrentItem);
									this.ListaBlocchi = sourceBlocks;
									this.tipoOperazione = RepOperation.SaveBlocks;
									this.SourceList = this.ListaBlocchi;
									log.InfoFormat("block renamed {0}", p);
								} else {
									log.InfoFormat("Block {0} already exists.", p);
								}
							}catch(Exception ex) {
								log.ErrorFormat("error in renaming block {0}", ex.ToString());
							}
						}
					}
				break;
			}
		}

		/// <summary>
		/// Change-notifying properties bound by the view; assigning an equal value raises no
		/// notification.
		/// </summary>
		public bool IsRibbonMinimized { get { return GetProperty(() => IsRibbonMinimized); } set { SetProperty(() => IsRibbonMinimized, value); } }
		public bool ShowFileInformationWindow { get { return GetProperty(() => ShowFileInformationWindow); } set { SetProperty(() => ShowFileInformationWindow, value); } }
		public bool ShowExamInformationWindow { get { return GetProperty(() => ShowExamInformationWindow); } set { SetProperty(() => ShowExamInformationWindow, value); } }

		public bool NotExclusiveAccess { get { return GetProperty(() => NotExclusiveAccess); } set { SetProperty(() => NotExclusiveAccess, value); } }

		public bool XMLInterface { get { return GetProperty(() => XMLInterface); } set { SetProperty(() => XMLInterface, value); } }

		public Guid ResourceID { get { return GetProperty(() => ResourceID); } set { SetProperty(() => ResourceID, value); } }
		public int PatientID { get { return GetProperty(() => PatientID); } set { SetProperty(() => PatientID, value); } }
		public int ExamID { get { return GetProperty(() => ExamID); } set { SetProperty(() => ExamID, value); } }
		public int FileID { get { return GetProperty(() => FileID); } set { SetProperty(() => FileID, value); } }
		/// <summary>
		/// Archived, ReadOnly, ReadOnlyResource and NotExclusiveAccess suppress the save prompt in
		/// CloseXCommand; InvalidFormat and AlreadyUsedBy make CloseIfNecessaryCommand close the
		/// window.
		/// </summary>
		public bool Archived { get { return GetProperty(() => Archived); } set { SetProperty(() => Archived, value); } }
		public bool ReadOnly { get { return GetProperty(() => ReadOnly); } set { SetProperty(() => ReadOnly, value); } }
		public bool ReadOnlyResource { get { return GetProperty(() => ReadOnlyResource); } set { SetProperty(() => ReadOnlyResource, value); } }
		public bool InvalidFormat { get { return GetProperty(() => InvalidFormat); } set { SetProperty(() => InvalidFormat, value); } }
		public bool AlreadyUsedBy { get { return GetProperty(() => AlreadyUsedBy); } set { SetProperty(() => AlreadyUsedBy, value); } }
		public object Owner { get { return GetProperty(() => Owner); } set { SetProperty(() => Owner, value); } }

		public bool BookMarkWhatToShow { get { return GetProperty(() => BookMarkWhatToShow); } set { SetProperty(() => BookMarkWhatToShow, value); } }
		public bool BookMarkVisibility { get { return GetProperty(() => BookMarkVisibility); } set { SetProperty(() => BookMarkVisibility, value); } }

		public bool IsAnonymized { get { return GetProperty(() => IsAnonymized); } set { SetProperty(() => IsAnonymized, value); } }

		/// <summary>
		/// Set by OpenDocument when a template is opened from ManageModels; it holds the template
		/// path and type.
		/// </summary>
		public RepModelElement selectedReportModel { get { return GetProperty(()=>selectedReportModel); } set { SetProperty(()=>selectedReportModel,value); } }
		/// <summary>
		/// Target of the save-on-close path in CloseXCommand; OpenDocument replaces it when a
		/// template is chosen.
		/// </summary>
		public RepElement selectedReport { get { return GetProperty(()=>selectedReport); } set { SetProperty(()=>selectedReport, value); } }
		public RepType ReportType { get { return GetProperty(() => ReportType); } set { SetProperty(() => ReportType, value); } }
		public RepModelType ReportModelType { get { return GetProperty(() => ReportModelType); } set { SetProperty(() => ReportModelType, value); } }
		/// <summary>
		/// Builds "Last First" from the first entry of fieldsList, so it throws while fieldsList is
		/// null or empty.
		/// </summary>
		public string FullName {
			get {
				return this.fieldsList[0].LastName + " " + this.fieldsList[0].FirstName;
			}
		}
		/// <summary>
		/// Also reads only the first entry of fieldsList, with no check for null or empty.
		/// </summary>
		public string PatientDataBirthDate {
			get {
				return this.fieldsList[0].BirthDate;
			}
		}
		public List<RepFields> fieldsList { get { return GetProperty(() => fieldsList); } set { SetProperty(() => fieldsList, value); } }
		/// <summary>
		/// Sent with the creation messages that CloseXCommand broadcasts after a first save.
		/// </summary>
		public int ID { get { return GetProperty(() => ID); } set { SetProperty(() => ID, value); } }
		public string ExamDoctorFirstName { get { return GetProperty(() => ExamDoctorFirstName); } set { SetProperty(() => ExamDoctorFirstName, value); } }
		public string ExamDoctorLastName { get { return GetProperty(() => ExamDoctorLastName); } set { SetProperty(() => ExamDoctorLastName, value); } }
		/// <summary>
		/// The mode to restore when block browsing ends or a model is opened.
		/// </summary>
		public RepOperation LastTipoOperazione { get { return GetProperty(() => LastTipoOperazione); } set { SetProperty(() => LastTipoOperazione, value); } }
		
		public RepOperation tipoOperazione
		{
			get { return GetProperty(() => tipoOperazione); }
			set
			{
				// The value is stored first, so code reached from the switch sees the new mode.
				// The switch runs on every assignment, even when the value is unchanged; the file
				// commands rely on this when they assign SaveBlocks again.
				SetProperty(() => tipoOperazione, value);
				switch (value)
				{
					case RepOperation.OpenBlocks:
						if (this.sourceBlocks != null && this.sourceBlocks.Count>0)
						{
							string newwholepath=this.ListaBlocchi[0].FullPath;
							string newwholename = Path.GetFullPath(Path.GetDirectoryName(newwholepath) + "\\..\\Whole\\" + this.resMgr.GetString("StrNewBlock"));
							CardWinExplorerFileSource newWhole = new CardWinExplorerFileSource(newwholename, CardWinExplorerFileSource.TypeElement.File, RepBlockType.WholeUsers,
								CardWinExplorerIconManager.SizeIcon.Medium, 65);
							if (this.sourceBlocks.Any(p =>p.FullPath==newwholename))
								this.sourceBlocks.Remove(newWhole);
							string newusername = Path.GetFullPath(Path.GetDirectoryName(newwholepath) + "\\..\\Users\\" + this.resMgr.GetString("StrNewBlock"));
							CardWinExplorerFileSource newUser = new CardWinExplorerFileSource(newusername, CardWinExplorerFileSource.TypeElement.File, RepBlockType.User,
								CardWinExplorerIconManager.SizeIcon.Medium, 65);
							if (this.sourceBlocks.Any(p => p.FullPath == newusername))
								this.sourceBlocks.Remove(newUser);
							this.ListaBlocchi = sourceBlocks;
							this.SourceList = this.ListaBlocchi;
						}
						break;
					// Puts the placeholder rows for a new Whole block and a new User block at
					// index 0 and 1, unless an entry with that path already exists, so repeated
					// assignments add nothing. Their paths come from the first block's folder.
					// Example: "C:\R\Whole\A.doc" gives "C:\R\Whole\..\Whole\" plus the
					// placeholder name, which resolves to "C:\R\Whole\" plus that name. An empty
					// list gets no placeholders.
					case RepOperation.SaveBlocks:
						if (this.sourceBlocks != null && this.sourceBlocks.Count > 0)
						{
							string newwholepath = this.ListaBlocchi[0].FullPath;
							string newwholename = Path.GetFullPath(Path.GetDirectoryName(newwholepath) + "\\..\\Whole\\" + this.resMgr.GetString("StrNewBlock"));
							CardWinExplorerFileSource newWhole = new CardWinExplorerFileSource(newwholename, CardWinExplorerFileSource.TypeElement.File, RepBlockType.WholeUsers,
								CardWinExplorerIconManager.SizeIcon.Medium, 65);
							if (!this.sourceBlocks.Any(p => p.FullPath == newwholename))
								this.sourceBlocks.Insert(0, newWhole);
							string newusername = Path.GetFullPath(Path.GetDirectoryName(newwholepath) + "\\..\\Users\\" + this.resMgr.GetString("StrNewBlock"));
							CardWinExplorerFileSource newUser = new CardWinExplorerFileSource(newusername, CardWinExplorerFileSource.TypeElement.File, RepBlockType.User,
								CardWinExplorerIconManager.SizeIcon.Medium, 65);
							if (!this.sourceBlocks.Any(p => p.FullPath == newusername))
								this.sourceBlocks.Insert(1, newUser);
							this.ListaBlocchi = sourceBlocks;
							this.SourceList = this.ListaBlocchi;
						}
						break;									
				}
			}
		}

		/// <summary>
		/// The list the browser displays; it points to ListaModelli or ListaBlocchi depending on
		/// the mode.
		/// </summary>
		public ObservableCollection<CardWinExplorerFileSource> SourceList { get { return GetProperty(() => SourceList); } set { SetProperty(() => SourceList, value); } }


		public ObservableCollection<CardWinExplorerFileSource> ListaModelli { get { return GetProperty(() => ListaModelli); } set { SetProperty(() => ListaModelli, value); } }


		public ObservableCollection<CardWinExplorerFileSource> ListaBlocchi { get { return GetProperty(() => ListaBlocchi); } set { SetProperty(() => ListaBlocchi, value); } }
		public string Code { get { return GetProperty(() => Code); } set { SetProperty(() => Code, value); } }
		public string Comment { get { return GetProperty(() => Comment); } set { SetProperty(() => Comment, value); } }


		#region Revision
		public bool Rv_1 { get { return GetProperty(() => Rv_1); } set { SetProperty(() => Rv_1, value); } }
		public bool Rv_2 { get { return GetProperty(() => Rv_2); } set { SetProperty(() => Rv_2, value); } }
		public bool Rv_3 { get { return GetProperty(() => Rv_3); } set { SetProperty(() => Rv_3, value); } }
		public bool Rv_4 { get { return GetProperty(() => Rv_4); } set { SetProperty(() => Rv_4, value); } }
		public bool Rv_5 { get { return GetProperty(() => Rv_5); } set { SetProperty(() => Rv_5, value); } }
		public bool Rv_6 { get { return GetProperty(() => Rv_6); } set { SetProperty(() => Rv_6, value); } }
		public bool Rv_7 { get { return GetProperty(() => Rv_7); } set { SetProperty(() => Rv_7, value); } }
		public bool Rv_8 { get { return GetProperty(() => Rv_8); } set { SetProperty(() => Rv_8, value); } }
		#endregion

		/// <summary>
		/// Clears sourceModels in place, so a view still bound to the same instance sees the clear
		/// at once. With an empty input the list stays cleared and neither ListaModelli nor
		/// SourceList is reassigned.
		/// </summary>
		public void ConvertToRepModelList(List<RepModelElement> ReportModelList) {
			log.Debug("ConvertToRepModelList");
			sourceModels.Clear();
			if (ReportModelList.Count > 0)
			{
				string emptypath = (ReportModelList[0]).FilePath;
				if (this.tipoOperazione == RepOperation.ManageModels)
				{
					// In ManageModels two placeholder rows come first, one for the Whole folder
					// and one for the Users folder, derived from the first template's folder the
					// same way as the block placeholders. Example: "C:\R\Users\T.doc" gives
					// "C:\R\Whole\" plus the placeholder name.
					string newwholepath = Path.GetFullPath(Path.GetDirectoryName(emptypath) + "\\..\\Whole\\" + this.resMgr.GetString("StrNewModel"));
					sourceModels.Add(new CardWinExplorerFileSource(newwholepath, CardWinExplorerFileSource.TypeElement.File, RepModelType.WholeUsers,
						CardWinExplorerIconManager.SizeIcon.Medium, 65));
					string newuserspath = Path.GetFullPath(Path.GetDirectoryName(emptypath) + "\\..\\Users\\" + this.resMgr.GetString("StrNewModel"));
					sourceModels.Add(new CardWinExplorerFileSource(newuserspath, CardWinExplorerFileSource.TypeElement.File, RepModelType.User,
						CardWinExplorerIconManager.SizeIcon.Medium, 65));
				}
				foreach (var rp in ReportModelList)
				{
					log.TraceFormat("Model: {0} ", rp.FilePath);
					sourceModels.Add(new CardWinExplorerFileSource(rp.FilePath, CardWinExplorerFileSource.TypeElement.File, rp.RepModelType,
						CardWinExplorerIconManager.SizeIcon.Medium, 65));
				}
				this.ListaModelli = sourceModels;
				// SourceList switches to templates only in ManageModels, so loading templates
				// during a block browse does not replace the visible list.
				if (this.tipoOperazione == RepOperation.ManageModels)
				{
					this.SourceList = this.ListaModelli;
				}
			}
		}

		/// <summary>
		/// Adds no placeholder rows itself; the tipoOperazione setter adds them for SaveBlocks.
		/// That setter needs a non-empty list, so this method has to run before the mode is set.
		/// </summary>
		public void ConvertToRepBlockList(List<RepBlockElement> ReportBlockList) {
			log.Debug("ConvertToRepBlockList");
			sourceBlocks.Clear();
			// Publishing right after the clear means an empty input still leaves ListaBlocchi
			// holding the cleared list.
			this.ListaBlocchi = sourceBlocks;
			if (ReportBlockList.Count > 0)
			{
				foreach (var rp in ReportBlockList)
				{
					log.TraceFormat("Block: {0} ", rp.FilePath);
					sourceBlocks.Add(new CardWinExplorerFileSource(rp.FilePath, CardWinExplorerFileSource.TypeElement.File, rp.RepBlockType,
						CardWinExplorerIconManager.SizeIcon.Medium, 65));
				}
				this.ListaBlocchi = sourceBlocks;
				// SourceList follows the blocks only while a block mode is active.
				if (this.tipoOperazione == RepOperation.SaveBlocks ||this.tipoOperazione == RepOperation.OpenBlocks)
				{
					this.SourceList = this.ListaBlocchi;
				}
			}
		}		

		/// <summary>
		/// Returns true when the file has the read-only attribute, or when a file named temp.tmp
		/// cannot be created in its folder. The return value is fixed before the finally block
		/// closes the stream and deletes the test file; FileInfo.Delete does not throw when the
		/// test file was never created.
		/// </summary>
		public bool ReadOnlyFileOrDevice(string pathfile) {
			//check read_only attribute
			FileStream fs = null;
			FileInfo fileinf = new FileInfo(pathfile);
			if (fileinf.IsReadOnly)
			{
				return true;
			}
			//try to create a temp testfile.
			FileInfo testfile = new FileInfo(Path.GetDirectoryName(pathfile) + "\\temp.tmp");
			try {
				fs = testfile.Create();
				return false;
			}
			catch (Exception) {
				return true;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
				testfile.Delete();
			}
		}
	}
}
