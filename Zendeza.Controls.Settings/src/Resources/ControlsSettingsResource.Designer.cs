namespace Zendeza.Controls.Settings.Resources {
    /// <summary>
    ///   Classe di risorsa fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un nome di membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ControlsSettingsResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlsSettingsResource() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Controls.Settings.Resources.ControlsSettingsResource", typeof(ControlsSettingsResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
		public static string BackstagePanelCheckFlagTraceToRead {
            get {
                return ResourceManager.GetString("BackstagePanelCheckFlagTraceToRead", resourceCulture);
            }
        }
        
        public static string BackstagePanelCheckSetToRead {
            get {
                return ResourceManager.GetString("BackstagePanelCheckSetToRead", resourceCulture);
            }
        }
        
        public static string BackstagePanelCheckShowGrid {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowGrid", resourceCulture);
            }
        }
        
        public static string BackstagePanelCheckShowSubgrid {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowSubgrid", resourceCulture);
            }
        }
        
        public static string BackstagePanelCheckShowTimeCursor {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowTimeCursor", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrAutoScrollSpeed {
            get {
                return ResourceManager.GetString("BackstagePanelStrAutoScrollSpeed", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrBackground {
            get {
                return ResourceManager.GetString("BackstagePanelStrBackground", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrColorBackground {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorBackground", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrColorCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorCursor", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrColorCursorVideo {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorCursorVideo", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrColorGrid {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorGrid", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrColorLabels {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorLabels", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrDerivation {
            get {
                return ResourceManager.GetString("BackstagePanelStrDerivation", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrLabelFont {
            get {
                return ResourceManager.GetString("BackstagePanelStrLabelFont", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrLabelFontSize {
            get {
                return ResourceManager.GetString("BackstagePanelStrLabelFontSize", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibration {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibration", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationAspectRatio {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationAspectRatio", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationDiagonal {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationDiagonal", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationDisplayParams {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationDisplayParams", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationInches {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationInches", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationInstructions {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationInstructions", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationMessage {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationMessage", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMonitorCalibrationResolution {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationResolution", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMontageOrder {
            get {
                return ResourceManager.GetString("BackstagePanelStrMontageOrder", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrMontages {
            get {
                return ResourceManager.GetString("BackstagePanelStrMontages", resourceCulture);
            }
        }

        public static string BackstagePanelStrNotchFrequency {
            get {
                return ResourceManager.GetString("BackstagePanelStrNotchFrequency", resourceCulture);
            }
        }

        public static string BackstagePanelStrOptions {
            get {
                return ResourceManager.GetString("BackstagePanelStrOptions", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrOverviewInterval {
            get {
                return ResourceManager.GetString("BackstagePanelStrOverviewInterval", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrReviewProgress {
            get {
                return ResourceManager.GetString("BackstagePanelStrReviewProgress", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrSystemOptions {
            get {
                return ResourceManager.GetString("BackstagePanelStrSystemOptions", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrTimebarSettings {
            get {
                return ResourceManager.GetString("BackstagePanelStrTimebarSettings", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrTimeCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrTimeCursor", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrVideo {
            get {
                return ResourceManager.GetString("BackstagePanelStrVideo", resourceCulture);
            }
        }
        
        public static string BackstagePanelStrVideoCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrVideoCursor", resourceCulture);
            }
        }
        
        public static string BackstagePreferencesLanguage {
            get {
                return ResourceManager.GetString("BackstagePreferencesLanguage", resourceCulture);
            }
        }
        
        public static string BackstagePreferencesLanguageWarning {
            get {
                return ResourceManager.GetString("BackstagePreferencesLanguageWarning", resourceCulture);
            }
        }

		public static string BackstageStrScreenRecordFolder {
            get {
                return ResourceManager.GetString("BackstageStrScreenRecordFolder", resourceCulture);
            }
        }
        
        public static string BackstageStrScreenshotFolder {
            get {
                return ResourceManager.GetString("BackstageStrScreenshotFolder", resourceCulture);
            }
        }
        public static string BackStageStrUseDvPlay
        {
	        get
	        {
		        return ResourceManager.GetString("BackStageStrUseDvPlay", resourceCulture);
	        }
        }

        public static string BackStageStrUseMediaElement
        {
	        get
	        {
		        return ResourceManager.GetString("BackStageStrUseMediaElement", resourceCulture);
	        }
        }

        public static string OptionsCalibration {
            get {
                return ResourceManager.GetString("OptionsCalibration", resourceCulture);
            }
        }
        
        public static string OptionsEegPreferences {
            get {
                return ResourceManager.GetString("OptionsEegPreferences", resourceCulture);
            }
        }
        
        public static string OptionsPreferences {
            get {
                return ResourceManager.GetString("OptionsPreferences", resourceCulture);
            }
        }
        
        public static string OptionsScreenCapture {
            get {
                return ResourceManager.GetString("OptionsScreenCapture", resourceCulture);
            }
        }
        
        public static string OptionsSystemPreferences {
            get {
                return ResourceManager.GetString("OptionsSystemPreferences", resourceCulture);
            }
        }
        
        public static string StrAdd {
            get {
                return ResourceManager.GetString("StrAdd", resourceCulture);
            }
        }
        
        public static string StrOptionsEegPreferencesBaseTimes {
            get {
                return ResourceManager.GetString("StrOptionsEegPreferencesBaseTimes", resourceCulture);
            }
        }
        
        public static string StrOptionsEegPreferencesHighPassFilter {
            get {
                return ResourceManager.GetString("StrOptionsEegPreferencesHighPassFilter", resourceCulture);
            }
        }
        
        public static string StrOptionsEegPreferencesLowPassFilter {
            get {
                return ResourceManager.GetString("StrOptionsEegPreferencesLowPassFilter", resourceCulture);
            }
        }
        
        public static string StrOptionsEegPreferencesReferenceGain {
            get {
                return ResourceManager.GetString("StrOptionsEegPreferencesReferenceGain", resourceCulture);
            }
        }
        
        public static string StrRemove {
            get {
                return ResourceManager.GetString("StrRemove", resourceCulture);
            }
        }
    }
}
