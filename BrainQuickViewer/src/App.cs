/*
 * Starts the viewer from one file passed on the command line and turns it into a single open exam,
 * or stops the process when any step fails. OnStartup runs the steps in a fixed order: culture,
 * single-instance check, argument check, header read, reviewer creation, then building the visit
 * context and opening it behind a splash screen. Each step reports its own failure with a message
 * box and returns null or false, and OnStartup then exits with -1. The reviewer kept in a field is
 * shared with OnExit, which closes and disposes it. A dispatcher hook turns later unhandled UI
 * exceptions into one fatal message and an exit.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Common.Logging;
using DevExpress.Xpf.Core;
using Zendeza.Data.Eeg;
using Zendeza.Domain.ComplexTypes;
using Zendeza.EegReviewX;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;


namespace BrainQuickViewer
{
    public partial class App : Application
    {
        #region Internal constants/variables
        /// <summary>
        /// Compared with lowercased file extensions, so every entry must stay lowercase
        /// to match.
        /// </summary>
        private readonly string[] managedVideoFileExtensions = { ".asf", ".mts", ".avi", ".mpg", ".wmv", ".mpe", ".mp4", ".264" };
        #endregion

        #region Private constants/variables
        private static readonly string companyName = "Zendeza";
        private static readonly string applicationName = "BrainQuickViewer";
        
        /// <summary>
        /// Passed to the reviewer together with the settings folder.
        /// </summary>
        private static readonly string settingsVersion = "1.0.0.0";
        private static readonly string settingsFolderName = "Settings";
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        #endregion

        #region Private variables
        /// <summary>
        /// Set only after the settings folder check passes; it stays null when startup stops
        /// earlier, which is why OnExit tests it.
        /// </summary>
        private EegReviewer eegReviewer;
        #endregion

        #region Private static variables
        /// <summary>
        /// The company and application names joined by a dash, used as the caption of every message
        /// box.
        /// </summary>
        private static string messageBoxTitle = companyName + " - " + applicationName;
        /// <summary>
        /// Set by the first fatal exception so that exceptions raised while its message box is open
        /// are swallowed instead of stacking more boxes.
        /// </summary>
        private bool isManagingFatalException;        
        #endregion


        /// <summary>
        /// Initial point of the application
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Hooked before the try block so that exceptions on the UI thread after startup also
            // reach the fatal handler.
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            try
            {
                base.OnStartup(e);

                log.InfoFormat("{0} {1} version {2}", companyName, applicationName, Assembly.GetExecutingAssembly().GetName().Version);

                // Runs first so the culture and the element language are set before any message
                // box or window is created.
                InitializeLanguageForXaml();
                if (!CheckForOtherRunningInstances())
                {
                    Environment.Exit(-1);
                    return;
                }
                string eegFilePath = GetPathFileEeg(e.Args);
                if (eegFilePath == null)
                {
                    Environment.Exit(-1);
                    return;
                }
                EegHeader eegHeader = AnalyzeTraceHeader(eegFilePath);
                if (eegHeader == null)
                {
                    Environment.Exit(-1);
                    return;
                }
                eegReviewer = CreateEegReviewer();
                if (eegReviewer == null)
                {
                    Environment.Exit(-1);
                    return;
                }
                // The visit context is built from the header's file path and patient data, so the
                // header must have been read successfully first.
                VisitContext visitContext = CreateVisitContext(eegHeader);
                if (visitContext == null || !OpenEeg(visitContext))
                    Environment.Exit(-1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Application startup failed: " + ex.Message, App.messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                log.ErrorFormat("{0} startup failed: {1}", applicationName, ex.Message);
                // Shutdown, unlike Environment.Exit, raises OnExit, so a reviewer created before
                // the failure still gets closed and disposed.
                Application.Current.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            if (eegReviewer != null)
            {
                // Documents are closed before the reviewer is disposed, while it can still act on
                // them.
                eegReviewer.CloseAllDocuments().Wait();
                eegReviewer.Dispose();
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (isManagingFatalException)
            {
                // Marking re-entrant exceptions handled stops them from ending the process before
                // the first message has been logged and shown.
                e.Handled = true;
                return;
            }
            isManagingFatalException = true;
            log.Fatal(e.Exception.ToString());
            log.FatalFormat("Application {0} failed: {1}", applicationName, e.Exception.ToString());
            string errorMessage = "An unexpected error was found. Recovery is not possible and the program will be closed! " + Environment.NewLine + e.Exception.Message;
            // Only one level of inner exception is added to the message; deeper causes appear only
            // in the logged ToString output.
            if (e.Exception.InnerException != null)
            {
                errorMessage += Environment.NewLine + e.Exception.InnerException.Message;
            }
            MessageBox.Show(errorMessage, App.messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
            Environment.Exit(-1);
        }
        #region Private methods
        #region OnStartup methods
        /// <summary>
        /// Gathers the companion files for the EEG file and wraps them in one exam with id 1,
        /// alongside patient names and birth date from the header; every patient field the header
        /// does not supply becomes an empty string, false or zero. Returns null when the directory
        /// cannot be listed.
        /// </summary>
        private VisitContext CreateVisitContext(EegHeader header)
        {
            string pathFileEeg = header.FilePath;

            try
            {
                // all files have the same prefix as the EEG file
                //   but different extensions
                string directory = Path.GetDirectoryName(pathFileEeg);
                // Example: for "Smith01.vwr" the prefix is "smith01", so "SMITH01.EVT",
                // "smith01.fft" and "Smith01_a.avi" in the same folder become the events, analysis
                // and video files. A match only needs the lowercased full path to contain the
                // prefix; the paths are kept as they are on disk. When no file has an
                // extension, FirstOrDefault leaves that path null and the video list is empty.
                string fileNamePrefix = Path.GetFileNameWithoutExtension(pathFileEeg).ToLower();
                // select case unsensitive
                List<string> eegFiles = Directory.EnumerateFiles(directory).Where(f => f.ToLower().Contains(fileNamePrefix)).ToList();

                //   EVENTS file
                var pathFileEvents = eegFiles.FirstOrDefault(f => Path.GetExtension(f).ToLower() == ".evt");
                //   ANALYSIS file
                var pathFileAnalysis = eegFiles.FirstOrDefault(f => Path.GetExtension(f).ToLower() == ".fft");
                //   VIDEO files
                var listPathFileVideo = eegFiles.FindAll(f => managedVideoFileExtensions.Contains(Path.GetExtension(f).ToLower()));

                ExamContext examContext = new ExamContext()
                {
                    ExamId = 1,
                    ExamComment = "",
                    ExamCode = "",
                    ExamDoctor = "",
                    ExamRequiring = "",
                    ExamTechnician = "",
                    ExamHospital = "",
                    ExamMarker = "",
                    ExamFileId = 1,
                    PathFileEeg = pathFileEeg,
                    PathFileAnalysis = pathFileAnalysis,
                    PathFileEvents = pathFileEvents,
                    ListPathFileVideo = listPathFileVideo
                };
                return new VisitContext()
                {
                    ResourceId = Guid.Empty,
                    ExamFiles = new List<ExamContext>() { examContext },
                    PatientId = 1,
                    PatientFirstName = header.PatientData.FirstName,
                    PatientLastName = header.PatientData.LastName,
                    PatientBirthDate = header.PatientData.BirthDate,
                    PatientMaidenName = "",
                    PatientCode1 = "",
                    PatientCode2 = "",
                    PatientSexMale = false,
                    PatientAddress = "",
                    PatientCity = "",
                    PatientProvince = "",
                    PatientCountry = "",
                    PatientZipCode = "",
                    PatientTelephoneHome = "",
                    PatientTelephoneWork = "",
                    PatientWeight = 0,
                    PatientHeight = 0,
                    PatientInsuranceNumber = "",
                    PatientInsuranceCompany = "",
                    PatientDoctorTechnician = "",
                    HospitalDepartment = "",
                    PatientComment = "",
                    PatientMarker = ""
                };
            }
            catch(Exception ex)
            {
                log.ErrorFormat("CreateVisitContext failed: {0}", ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Only the first argument is used; any others are ignored.
        /// </summary>
        private string GetPathFileEeg(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                MessageBox.Show("File EEG not specified! Double click on your .VWR and use Open with 'Brain Quick Viewer' program", messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                log.ErrorFormat("Bad command line arguments (null or zero length array)");
                return null;
            }
            string eegFilePath = args.First();
            string extension = Path.GetExtension(eegFilePath);
            // The comparison ignores case, so ".VWR" passes as well as ".vwr".
            if (!string.Equals(extension, ".vwr", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("Only Zendeza viewer files can be open: " + "(bad file extension)", messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                log.ErrorFormat("Wrong file extension: {0}", extension);
                return null;
            }
            return eegFilePath;
        }
        private EegHeader AnalyzeTraceHeader(string filePath)
        {
            try
            {
                // Any exception from reading the header is shown to the user as it is and turned
                // into null; it is not logged.
                return new EegHeader(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }
        /// <summary>
        /// Returns true when the reviewer opens the exam; the splash screen is closed on both the
        /// success and failure paths.
        /// </summary>
        private bool OpenEeg(VisitContext visitContext)
        {
            try
            {
                DXSplashScreen.Show<SplashScreenView>(WindowStartupLocation.CenterScreen);
                bool opened = eegReviewer.OpenEeg(1, visitContext);
                // The IsActive check avoids closing a splash screen that is not showing.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }
                if (!opened)
                {
                    log.Error("OpenEeg failed: no exam was opened");
                    MessageBox.Show("Error when opening the EEG trace", messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                return opened;
            }
            catch (Exception ex)
            {
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }
                log.ErrorFormat("OpenEeg failed: {0}", ex.Message);
                MessageBox.Show("Error when opening the EEG trace: " + ex.Message, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
        private EegReviewer CreateEegReviewer()
        {
            log.Info("Create EegReviewer");
            // The settings folder is looked up next to the entry executable, e.g. "<install
            // folder>\BrainQuickViewer.exe" gives "<install folder>\Default Settings".
            string applicationRootFolder = Assembly.GetEntryAssembly().Location;
            applicationRootFolder = Directory.GetParent(applicationRootFolder).FullName;
            string settingsPath = Path.Combine(applicationRootFolder, "Default " + settingsFolderName);
            // Without this folder no reviewer is created, and startup stops with a message naming
            // the expected path.
            if (!Directory.Exists(settingsPath))
            {
                string error = "default settings directory doesn't exist (\"" + settingsPath + "\")";
                log.ErrorFormat("OpenEeg failed: {0}", error);
                MessageBox.Show("Error when starting program: " + error, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            EegReviewer result = new EegReviewer(BrainQuickType.BrainQuickViewer, companyName, applicationName, null, settingsPath, 
                applicationRootFolder, Environment.MachineName, Environment.UserName, settingsVersion);
            result.SetDemoKeyBits();
            return result;
        }
        
        private bool CheckForOtherRunningInstances()
        {
            log.Debug("CheckForOtherRunningInstances");
            // The check is made by application name, so any process found under that name blocks
            // this start.
            if (ExternalProcessService.IsPrevInstanceRunning(applicationName))
            {
                string errorMessage = "Another \"" + applicationName + "\" program instance is already running";
                MessageBox.Show(errorMessage, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                log.ErrorFormat("{0} startup failed: {1}", applicationName, errorMessage);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the "Culture" app setting and applies it to the thread and to WPF text. WPF
        /// elements otherwise default to en-US whatever the thread culture, so overriding the
        /// Language metadata makes bindings format numbers and dates in that culture.
        /// </summary>
        private static void InitializeLanguageForXaml()
        {
            CultureInfo appCulture;
            try
            {
                // A missing key gives null and an unknown name gives an invalid culture; both
                // throw here and lead to the English fallback.
                appCulture = new CultureInfo(ConfigurationManager.AppSettings["Culture"]);
            }
            catch (Exception ex)
            {
                log.WarnFormat("InitializeLanguageForXaml failed: {0}. Set to default language English.", ex.Message);
                appCulture = new CultureInfo("en");
                try
                {
                    // The fallback is written back into the executable's configuration file so the
                    // next start reads a valid value; if saving fails, only a warning is logged
                    // and English is still used for this run.
                    Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    configuration.AppSettings.Settings.Remove("Culture");
                    configuration.AppSettings.Settings.Add("Culture", appCulture.Name);
                    configuration.Save(ConfigurationSaveMode.Modified);
                }
                catch
                {
                    log.WarnFormat("InitializeLanguageForXaml failed setting to default language English.");
                }

            }
            try
            {
                Thread.CurrentThread.CurrentCulture = appCulture;
                Thread.CurrentThread.CurrentUICulture = appCulture;
                // OverrideMetadata can be applied only once per type, so running this a second
                // time in the same process would throw and end in the warning below.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
                FrameworkElement.LanguageProperty.OverrideMetadata(
                          typeof(System.Windows.Documents.Run),
                          new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }
            catch (Exception ex)
            {
                log.WarnFormat("InitializeLanguageForXaml failed: {0}", ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
