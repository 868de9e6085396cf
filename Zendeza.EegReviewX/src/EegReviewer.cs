/*
 * Wraps the window manager of the review tool in one object that the host creates and then drives.
 * The constructor initialises settings and registers the settings, key and user services in a
 * shared service container. It then wires the window manager's events to public events that
 * re-raise them, and a settings failure ends the process. Open, manage and query calls are
 * forwarded to the window manager, and each open or manage call reports back through
 * CommandExecuted. Reduction requests go out through RunReduction. Static helpers read and write
 * the interface language in an XML file in the default settings folder.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using DevExpress.Mvvm;

using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Messages;
using Zendeza.EegReviewX.ServiceContracts;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Types;
using Zendeza.Framework.BqCommunication.EventArguments;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.Reduction;
using Zendeza.Services.Settings;

namespace Zendeza.EegReviewX
{
	/// <summary>
	/// Class to manage an instance of EegAnalyser window
	/// </summary>
	public sealed class EegReviewer : IDisposable, IThemeable
	{
		/// <summary>
		/// Created in the constructor and never replaced; every open, close and query call is
		/// forwarded to it.
		/// </summary>
		private readonly WindowsManager windowsManager;
		private readonly KeyManagerService keyManagerService;
		/// <summary>
		/// Not readonly because SetUser replaces it; it always holds the instance currently
		/// registered in the container, so CreateReductionTaskAsync uses the current user's name.
		/// </summary>
		private UserManagerService userManagerService;
		private readonly ILocalMessageBoxService localMessageBoxService = new MessageBoxService();

		/// <summary>
		/// Static, so all instances write to the same named logger.
		/// </summary>
		private static readonly global::Common.Logging.ILog log = global::Common.Logging.LogManager.GetLogger("filelogger");

		/// <summary>
		/// Event raised when an Eeg was closed and EegClosed event is notified
		/// </summary>
		public event EventHandler<ClosedEegEventArgs> EegClosed;

		/// <summary>
		/// Event raised when archive was modified
		/// </summary>
		public event EventHandler ArchiveChanged;

		/// <summary>
		/// Event raised when a new File is created
		/// </summary>
		public event EventHandler<NewFileCreatedEventArgs> NewFileCreated;
		/// <summary>
		/// Event raised when a new exam is created, ie. new Eeg
		/// </summary>
		public event EventHandler<NewExamCreatedEventArgs> NewExamCreated;

		/// <summary>
		/// Event raised when coomand was executed
		/// </summary>
		public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

		/// <summary>
		/// Event raised when LockDown was executed
		/// </summary>
		public event EventHandler LockDownExecuted;

		/// <summary>
		/// Event raised when SwitchUser was executed
		/// </summary>
		public event EventHandler SwitchUserExecuted;

		/// <summary>
		/// Event raised when a reduction requires to be run
		/// </summary>
		public event RunReductionDelegate RunReduction;

		/// <summary>
		/// Brqain details passed in costructor.
		/// </summary>
		public static BrainQuickType BrainQuickType { get; set; }

		/// <summary>
		/// Static like BrainQuickType and DefaultSettingsPath, set by every constructor call, so a
		/// second instance overwrites the values seen by the first.
		/// </summary>
		public static string ApplicationName { get; private set; }

		public static string DefaultSettingsPath { get; private set; }

		/// <summary>
		/// Raised after each open or manage call with a command name; with no subscribers nothing
		/// happens.
		/// </summary>
		private void OnCommandExecuted(string command)
		{
			this.CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(command));
		}

		~EegReviewer()
		{
		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="brainQuickType"></param>
		/// <param name="companyName"></param>
		/// <param name="applicationName">The logical/lds name of the application</param>
		/// <param name="centralPath"></param>
		/// <param name="defaultSettingsPath"></param>
		/// <param name="localAreaSettingsPath"></param>
		/// <param name="computerName"></param>
		/// <param name="userName"></param>
		/// <param name="settingsVersion"></param>
		public EegReviewer(BrainQuickType brainQuickType, string companyName, string applicationName, string centralPath,
			string defaultSettingsPath, string localAreaSettingsPath, string computerName, string userName, string settingsVersion)
		{
			log.Debug("EegReviewer CTOR");
			// WPF keeps the rendering tier in the high-order word of RenderCapability.Tier, so
			// shifting right by 16 bits leaves 0, 1 or 2 for logging.
			int tier = RenderCapability.Tier >> 16;
			log.Debug(string.Format("Rendering tier: {0}", tier));

			BrainQuickType = brainQuickType;
			DefaultSettingsPath = defaultSettingsPath;
			ApplicationName = applicationName;
			TemporaryStatusService.Initialize();

			// Built from the static BrainQuickType just assigned above.
			ISettingsService settingsService = new SettingsService(BrainQuickType);

			try
			{
				// Registration happens only after Init succeeds, so other code never resolves a
				// settings service that failed to initialise.
				settingsService.Init(centralPath, defaultSettingsPath, localAreaSettingsPath,
					companyName, applicationName, computerName, userName, settingsVersion);
				IocServiceContainer.RegisterService(settingsService);

				// For Bam, the default montages, setups, events, matrices and electrode
				// configurations are not checked here; the host can still call Initialize itself.
				if (brainQuickType != BrainQuickType.Bam)
				{
					Initialize(settingsService.CurrentUserPathUnitsComputerNameSettings);
				}
			}
			catch (Exception ex)
			{
				// Any settings failure shows a blocking message and ends the whole process with
				// exit code -1, so the rest of the constructor never runs.
				MessageBox.Show($"Settings initialization failed: {ex.Message}. Application will be closed.",
					"", MessageBoxButton.OK, MessageBoxImage.Stop);
				Environment.Exit(-1);
			}

			this.windowsManager = new WindowsManager();
			// Each handler below re-raises the matching public event with the window manager's
			// sender and arguments unchanged.
			this.windowsManager.NewFileCreated += this.WindowsManager_NewFileCreated;
			this.windowsManager.NewExamCreated += this.WindowsManager_NewExamCreated;
			this.windowsManager.LockDownExecuted += this.windowsManager_LockDownExecuted;
			this.windowsManager.SwitchUserExecuted += this.windowsManager_SwitchUserExecuted;
			this.windowsManager.ArchiveChanged += this.WindowsManager_ArchiveChanged;
			this.windowsManager.EegClosed += this.WindowsManager_EegClosed;
			this.windowsManager.RunReduction += this.WindowsManager_RunReduction;

			this.keyManagerService = new KeyManagerService();
			// Registered by type so that SetKeyBits and SetDemoKeyBits, and other code, resolve
			// this same instance from the container.
			IocServiceContainer.RegisterService(this.keyManagerService);

			// Starts with a user that has logon disabled; SetUser later swaps in a real user.
			this.userManagerService = UserManagerService.DisableLogon();
			IocServiceContainer.RegisterService(this.userManagerService);
		}

		/// <summary>
		/// Async method to run a reduction
		/// </summary>
		/// <param name="visitContext"></param>
		/// <param name="task"></param>
		/// <returns></returns>
		private async Task<RunReductionResult> WindowsManager_RunReduction(VisitContext visitContext, ReductionTask task)
		{
			// With no host subscriber the request is answered with EventNull at once and nothing
			// is run.
			if (this.RunReduction == null)
			{
				log.Warn($"RunReduction is null.");
				return RunReductionResult.EventNull;
			}

			// If several handlers are subscribed, invoking the multicast delegate awaits only the
			// task returned by the last one.
			RunReductionResult result = await this.RunReduction.Invoke(visitContext, task);
			// Only Started counts as success; every other result is logged as an error but still
			// returned unchanged to the caller.
			if (result == RunReductionResult.Started)
			{
				log.Debug($"RunReduction() = {result}");
			}
			else
			{
				log.Error($"RunReduction() = {result}");
			}

			return result;
		}

		/// <summary>
		/// List of available reduction protocols
		/// </summary>
		public ReductionProtocol[] ReductionProtocols => this.windowsManager.ReductionProtocols.ToArray();

		/// <summary>
		/// Return a new reduction task context
		/// </summary>
		/// <param name="context"></param>
		/// <param name="protocol"></param>
		/// <returns></returns>
		public async Task<ReductionTask> CreateReductionTaskAsync(VisitContext context, ReductionProtocol protocol)
		{
			// Stamps the task with the current user's name, so a task created after SetUser
			// carries the new user.
			ReductionTask task = await this.windowsManager.CreateReductionTaskAsync(context, protocol, this.userManagerService.Username);
			return task;
		}

		private void WindowsManager_EegClosed(object sender, ClosedEegEventArgs e)
		{
			EegClosed?.Invoke(sender, e);
		}

		private void WindowsManager_ArchiveChanged(object sender, EventArgs e)
		{
			ArchiveChanged?.Invoke(sender, e);
		}
		/// <summary>
		/// Handle event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WindowsManager_NewExamCreated(object sender, NewExamCreatedEventArgs e)
		{
			this.NewExamCreated?.Invoke(sender, e);
		}

		/// <summary>
		/// Handle event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WindowsManager_NewFileCreated(object sender, NewFileCreatedEventArgs e)
		{
			NewFileCreated?.Invoke(sender, e);
		}

		private void windowsManager_SwitchUserExecuted(object sender, EventArgs e)
		{
			SwitchUserExecuted?.Invoke(sender, e);
		}

		private void windowsManager_LockDownExecuted(object sender, EventArgs e)
		{
			LockDownExecuted?.Invoke(sender, e);
		}

		public async Task CloseAllDocuments()
		{
			log.Trace("EegReviewX: CloseAllDocuments");
			// Completes only when the window manager has finished closing every document.
			// Not resumed on the UI thread, so a caller there can wait for it.
			await this.windowsManager.CloseAllDocuments().ConfigureAwait(false);
		}

		public void Dispose()
		{
			log.Trace("EegReviewX: Dispose");
			// Removes the three services that the constructor and SetUser registered.
			IocServiceContainer.UnregisterService<ISettingsService>();
			IocServiceContainer.UnregisterService<KeyManagerService>();
			IocServiceContainer.UnregisterService<UserManagerService>();
		}

		#region IThemeable
		public string LoadTheme()
		{
			// Resolved from the container on every call, so it uses the settings service
			// registered by the constructor.
			return IocServiceContainer.GetService<ISettingsService>().GetTheme();
		}

		public void SaveTheme(string theme)
		{
			IocServiceContainer.GetService<ISettingsService>().SetTheme(theme);
		}
		#endregion

		public bool OpenReport(int openMode, string editor, Zendeza.Services.Dto.Types.ExamFileTypeIdDto fileType, VisitContext visitContext)
		{
			try
			{
				// Stored on the window manager before the window opens, so the open call and later
				// work see the same editor.
				this.windowsManager.Editor = editor;
				return windowsManager.OpenReportWindow(openMode, editor, fileType, visitContext);
			}
			finally
			{
				// The finally block raises CommandExecuted whether the open succeeds, returns
				// false or throws.
				OnCommandExecuted("OpenReport");
			}
		}

		public bool OpenEeg(int openMode, VisitContext visitContext)
		{
			try
			{
				return windowsManager.OpenEeg(openMode, visitContext, false);
			}
			finally
			{
				OnCommandExecuted("OpenEeg");
			}
		}

		public void FinalizeTempFile(FileType fileType, Guid resourceId, int patientId, int examId, int examFileId, string finalPath)
		{
			try
			{
				windowsManager.FinalizeTempFile(fileType, resourceId, patientId, examId, examFileId, finalPath);
			}
			finally
			{
				// Raised even when finalising the file throws.
				OnCommandExecuted(nameof(FinalizeTempFile));
			}
		}

		public bool OpenNewReport(string editor, string destinationPath, VisitContext visitContext)
		{
			try
			{
				return this.windowsManager.CreateNewReportWindow(editor, destinationPath, visitContext);
			}
			finally
			{
				OnCommandExecuted("OpenNewReport");
			}
		}

		public bool OpenNewAnamnesis(string editor, string destinationPath, VisitContext visitContext)
		{
			try
			{
				return this.windowsManager.CreateNewAnamnesiWindow(editor, destinationPath, visitContext);
			}
			finally
			{
				OnCommandExecuted("OpenNewAnamnesis");
			}
		}

		public bool ManageModels(string pathModels)
		{
			// Unlike the other open calls, CommandExecuted is raised only if OpenManageModels
			// returns normally; an exception skips it.
			bool result = windowsManager.OpenManageModels(pathModels);
			OnCommandExecuted("ManageModels");
			return result;
		}

		public void SetKeyBits(string keybits)
		{
			// Loads the host's licence bits into the key manager registered in the constructor;
			// SetDemoKeyBits below creates a demo key instead.
			IocServiceContainer.GetService<Services.KeyManagerService>().Initialize(keybits);
		}
		public void SetDemoKeyBits()
		{
			IocServiceContainer.GetService<Services.KeyManagerService>().CreateDemoKey();
		}

		public void SetUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt,
			bool docTech, string rolesBits, string passwdResource, string passwdMontage, string passwdReport)
		{
			// Unregister first so the container holds only the new user service, then keep the
			// same instance in the field so both stay in step.
			IocServiceContainer.UnregisterService<UserManagerService>();
			this.userManagerService = new Framework.Utility.UserManagerService(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits,
				passwdResource, passwdMontage, passwdReport);
			IocServiceContainer.RegisterService(this.userManagerService);

			// Broadcast over the DevExpress messenger so open windows can react to the change of
			// user.
			Messenger.Default.Send(new MessageSwitchUserExecuted());
		}

		public void SetUser(bool logonEnabled, string username, string lastname, string firstname, bool intExt, bool docTech, string rolesBits)
		{
			IocServiceContainer.UnregisterService<UserManagerService>();
			// This shorter overload supplies fixed values for the three password arguments and
			// otherwise behaves like the one above.
			this.userManagerService = new Framework.Utility.UserManagerService(logonEnabled, username, lastname, firstname, intExt, docTech, rolesBits,
				"<RESOURCE_PASSWORD>", "<MONTAGE_PASSWORD>", "");
			IocServiceContainer.RegisterService(this.userManagerService);

			Messenger.Default.Send(new MessageSwitchUserExecuted());
		}

		public void Initialize(string pathSettings)
		{
			// Called by the constructor with the current user's settings path; the host may also
			// call it directly for another path.
			var initService = new InitializationService(pathSettings);

			// Primo controllo e aggiunta montaggi di default nel caso in cui non presenti
			initService.CheckSystemMontages();

			//// Primo controllo e aggiunta dei parametri di default per analisi nel caso in cui non presenti
			initService.CheckSystemAnalyserSetup();

			//// Primo controllo e aggiunta degli eventi di default nel caso in cui non presenti
			initService.CheckSystemEventDefinitions();
			initService.UpgradeSystemEventDefinitions();

			//// Primo controllo e aggiunta di matrici di default nel caso in cui non presenti
			initService.CheckSystemMatrixes();

			// electrode position configurations
			initService.CheckElectrodeConfigurations();
		}

		public void SetLanguage(string cultureCode)
		{
			// Throws for an unknown culture code; only the calling thread changes, and the choice
			// is not saved, which SetLanguageInSettings does separately.
			var culture = new System.Globalization.CultureInfo(cultureCode);
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;
		}

		/// <summary>
		/// The query methods below pass straight through to the window manager; fileId identifies
		/// an open recording.
		/// </summary>
		public int EegTraceMove(int fileId, int position)
		{
			return windowsManager.EegTraceMove(fileId, position);
		}

		public int GetNumberOfEegTraces()
		{
			return windowsManager.GetNumberOfEegTraces();
		}

		public int[] GetIDsTraces()
		{
			return windowsManager.GetIDsTraces();
		}

		public int[] GetIDsActiveTrace()
		{
			return windowsManager.GetIDsActiveTrace();
		}

		public int GetNumEvents(int fileId, int eventType)
		{
			return this.windowsManager.GetNumEvents(fileId, eventType);
		}

		public DateTime[] GetEvents(int fileId, short eventType)
		{
			return this.windowsManager.GetEvents(fileId, eventType);
		}

		public int GetLenTrc(int fileid)
		{
			return windowsManager.GetLenTrc(fileid);
		}

		public DateTime GetDateTimeFromSeconds(int fileId, int sec)
		{
			return windowsManager.GetDateTimeFromSeconds(fileId, sec);
		}

		public int GetSecondFromDateTime(int fileId, DateTime d)
		{
			return windowsManager.GetSecondFromDateTime(fileId, d);
		}

		public int CloseTrc(int fileId)
		{
			return windowsManager.CloseTrc(fileId);
		}

		/// <summary>
		/// Shared by the reader and writer below, so both use the same file in the default settings
		/// folder.
		/// </summary>
		private static string languageFileName = "language.xml";

		#region Helper

		/// <summary>
		/// Reads UI language from Settings file.
		/// </summary>
		/// <param name="defaultSettingsPath">Path to Default Settings.</param>
		/// <returns>Language name in Settings file.</returns>
		public static string GetLanguageFromSettings(string defaultSettingsPath)
		{
			// Example: with defaultSettingsPath "C:\S" the file read is "C:\S\language.xml".
			string fileName = System.IO.Path.Combine(defaultSettingsPath, languageFileName);
			// Returned when no Culture element with content is found.
			string language = "en";
			try
			{
				using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName))
				{
					while (!reader.EOF)
					{
						reader.Read();
						// IsStartElement first skips non-content nodes such as the XML
						// declaration, so reading stops at the first node that is not an element
						// start.
						if (!reader.IsStartElement()) // It must be start element with child node
						{
							reader.Read(); //Move the pointer next 
							break;
						}

						// An empty element without attributes, such as an empty Culture element,
						// is passed over and leaves the default in place.
						if (reader.IsEmptyElement && !reader.HasAttributes)
							continue;

						reader.MoveToContent();
						if (reader.Name == "Culture")
						{
							// Reads the text and moves past the end tag; a later Culture element
							// would overwrite this value.
							language = reader.ReadElementContentAsString();
						}
						else
						{
							// Skips the whole subtree of any other element.
							reader.Skip(); //Move the pointer to next element With in Root element  
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("GetLanguageFromSettings failed: {0}", ex.Message);
				// A missing file, an unreadable path or malformed XML all fall back to English.
				language = "en";
			}

			return language;
		}

		/// <summary>
		/// Writes UI language in Settings file.
		/// </summary>
		/// <param name="defaultSettingsPath">Path to Default Settings.</param>
		/// <param name="language">Language name.</param>
		public static void SetLanguageInSettings(string defaultSettingsPath, string language)
		{
			// Define XMLWriterSettings
			System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t",

				ConformanceLevel = System.Xml.ConformanceLevel.Document
			};

			try
			{
				// Has no effect when the folder exists; otherwise it is created so the write below
				// can succeed.
				System.IO.Directory.CreateDirectory(defaultSettingsPath);
				using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(System.IO.Path.Combine(defaultSettingsPath, languageFileName), xmlWriterSettings))
				{
					// The file is overwritten with a single Culture root element, which is the
					// element that GetLanguageFromSettings looks for.
					writer.WriteElementString("Culture", language);
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged; the caller is not told that the language was not
				// saved.
				log.ErrorFormat("SetLanguageInSettings failed: {0}", ex.Message);
			}
		}

		#endregion
	}

	#region DELEGATES

	/// <summary>
	/// Delegate needed to implement RunReduction Event
	/// </summary>
	/// <param name="context">Context needed by the calling process and thread to execute the reduction
	/// activity. This contains also the target setup file to send back if needed by the caller to
	/// avoid other queries.</param>
	/// <param name="task">A pointer to reduction object containing context and parameters</param>
	/// <returns></returns>
	public delegate Task<RunReductionResult> RunReductionDelegate(VisitContext context, ReductionTask task);

	#endregion
}
