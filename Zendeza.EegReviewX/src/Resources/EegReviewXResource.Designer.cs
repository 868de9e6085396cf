namespace Zendeza.EegReviewX.Resources {
    /// <summary>
    ///   Una classe di risorse con all&apos;interno metodi di ricerca fortemente tipizzati e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class EegReviewXResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EegReviewXResource() {
        }
        
        /// <summary>
        ///   Restituisce l&apos;istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.EegReviewX.Resources.EegReviewXResource", typeof(EegReviewXResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l&apos;override della proprietà CurrentUICulture del thread corrente per tutte le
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
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Test disponibili.
        /// </summary>
        public static string BackstagePanelCheckFlagTraceToRead {
            get {
                return ResourceManager.GetString("BackstagePanelCheckFlagTraceToRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Processa in blocco i test anziché individualmente.
        /// </summary>
        public static string BackstagePanelCheckSetToRead {
            get {
                return ResourceManager.GetString("BackstagePanelCheckSetToRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Se la casella di controllo è selezionata le linee della griglia del tracciato vengono visualizzate sul tracciato EEG.
        /// </summary>
        public static string BackstagePanelCheckShowGrid {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Se la casella di controllo è selezionata le linee della sottogriglia del tracciato vengono visualizzate sul tracciato EEG.
        /// </summary>
        public static string BackstagePanelCheckShowSubgrid {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowSubgrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Se la casella di controllo è selezionata il cursore del tempo viene visualizzato sul tracciato EEG.
        /// </summary>
        public static string BackstagePanelCheckShowTimeCursor {
            get {
                return ResourceManager.GetString("BackstagePanelCheckShowTimeCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione.
        /// </summary>
        /// <remarks>
        /// Pagina del backstage per la geestione delle esportazioni del traccaito EEG.
        /// </remarks>
        public static string BackstagePanelCommandExport {
            get {
                return ResourceManager.GetString("BackstagePanelCommandExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione tracciato EEG.
        /// </summary>
        public static string BackstagePanelExportHeader {
            get {
                return ResourceManager.GetString("BackstagePanelExportHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome acquisitore:.
        /// </summary>
        public static string BackstagePanelStrAcquisitionDevice {
            get {
                return ResourceManager.GetString("BackstagePanelStrAcquisitionDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Velocità scorrimento automatico.
        /// </summary>
        public static string BackstagePanelStrAutoScrollSpeed {
            get {
                return ResourceManager.GetString("BackstagePanelStrAutoScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sfondo.
        /// </summary>
        public static string BackstagePanelStrBackground {
            get {
                return ResourceManager.GetString("BackstagePanelStrBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore griglia di background (/µV):.
        /// </summary>
        public static string BackstagePanelStrBackgroundGrid {
            get {
                return ResourceManager.GetString("BackstagePanelStrBackgroundGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore di background:.
        /// </summary>
        public static string BackstagePanelStrColorBackground {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore cursore EEG:.
        /// </summary>
        public static string BackstagePanelStrColorCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore cursore video:.
        /// </summary>
        public static string BackstagePanelStrColorCursorVideo {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorCursorVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore della griglia:.
        /// </summary>
        public static string BackstagePanelStrColorGrid {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore delle etichette dei canali:.
        /// </summary>
        public static string BackstagePanelStrColorLabels {
            get {
                return ResourceManager.GetString("BackstagePanelStrColorLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Derivazione:.
        /// </summary>
        public static string BackstagePanelStrDerivation {
            get {
                return ResourceManager.GetString("BackstagePanelStrDerivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Formato documento:.
        /// </summary>
        public static string BackstagePanelStrDocumentFormat {
            get {
                return ResourceManager.GetString("BackstagePanelStrDocumentFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Configurazione del formato delle date per ambiente di localizzazione &quot;{0}&quot; in Excel:\n\n\tYyyyMmDdTHhMmSs.
        /// </summary>
        public static string BackstagePanelStrDocumentFormatExcel {
            get {
                return ResourceManager.GetString("BackstagePanelStrDocumentFormatExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Configurazione del formato delle date per Testo file TXT (ASCII).\n\tYyyyMmDdTHhMmSs.
        /// </summary>
        public static string BackstagePanelStrDocumentFormatText {
            get {
                return ResourceManager.GetString("BackstagePanelStrDocumentFormatText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colori.
        /// </summary>
        public static string BackstagePanelStrEegColors {
            get {
                return ResourceManager.GetString("BackstagePanelStrEegColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo:.
        /// </summary>
        public static string BackstagePanelStrEegFileType {
            get {
                return ResourceManager.GetString("BackstagePanelStrEegFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dati analizzatore (.csv).
        /// </summary>
        public static string BackstagePanelStrExportAnalyserData {
            get {
                return ResourceManager.GetString("BackstagePanelStrExportAnalyserData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta come file di testo (*.txt)..
        /// </summary>
        public static string BackstagePanelStrExportAscii {
            get {
                return ResourceManager.GetString("BackstagePanelStrExportAscii", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta EDF+ (*.edf).
        /// </summary>
        public static string BackstagePanelStrExportEdfPlus {
            get {
                return ResourceManager.GetString("BackstagePanelStrExportEdfPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta da Sessione Raw EDF+ (*.edf)..
        /// </summary>
        public static string BackstagePanelStrExportEdfPlusFromRaw {
            get {
                return ResourceManager.GetString("BackstagePanelStrExportEdfPlusFromRaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Eventi (.csv).
        /// </summary>
        public static string BackstagePanelStrExportEvents {
            get {
                return ResourceManager.GetString("BackstagePanelStrExportEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Percorso di accesso:.
        /// </summary>
        public static string BackstagePanelStrFilePath {
            get {
                return ResourceManager.GetString("BackstagePanelStrFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File di sola lettura.
        /// </summary>
        public static string BackstagePanelStrFileReadOnly {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File non in sola lettura.
        /// </summary>
        public static string BackstagePanelStrFileReadWrite {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileReadWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimensione file:.
        /// </summary>
        public static string BackstagePanelStrFileSize {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stato file:.
        /// </summary>
        public static string BackstagePanelStrFileStatus {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sistema file:.
        /// </summary>
        public static string BackstagePanelStrFileSystem {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo file:.
        /// </summary>
        public static string BackstagePanelStrFileType {
            get {
                return ResourceManager.GetString("BackstagePanelStrFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Carattere etichette canali:.
        /// </summary>
        public static string BackstagePanelStrLabelFont {
            get {
                return ResourceManager.GetString("BackstagePanelStrLabelFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimensione etichette canali (/per pixel):.
        /// </summary>
        public static string BackstagePanelStrLabelFontSize {
            get {
                return ResourceManager.GetString("BackstagePanelStrLabelFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calibrazione monitor.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibration {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto di formato:.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationAspectRatio {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationAspectRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diagonale:.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationDiagonal {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationDiagonal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri display.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationDisplayParams {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationDisplayParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pollici.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationInches {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationInches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Istruzioni.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationInstructions {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fai clic sulle frecce Su o Giù per aggiornare la risoluzione del monitor a video fino a quando il rettangolo sarà inferiore a quello descritto di seguito.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationMessage {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risoluzione:.
        /// </summary>
        public static string BackstagePanelStrMonitorCalibrationResolution {
            get {
                return ResourceManager.GetString("BackstagePanelStrMonitorCalibrationResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montage &quot;{0}&quot; ordine {1}.
        /// </summary>
        public static string BackstagePanelStrMontageOrder {
            get {
                return ResourceManager.GetString("BackstagePanelStrMontageOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi:.
        /// </summary>
        public static string BackstagePanelStrMontages {
            get {
                return ResourceManager.GetString("BackstagePanelStrMontages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Frequenza del notch:.
        /// </summary>
        public static string BackstagePanelStrNotchFrequency {
            get {
                return ResourceManager.GetString("BackstagePanelStrNotchFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero canali:.
        /// </summary>
        public static string BackstagePanelStrNumberOfChannels {
            get {
                return ResourceManager.GetString("BackstagePanelStrNumberOfChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero sezioni:.
        /// </summary>
        public static string BackstagePanelStrNumberOfSections {
            get {
                return ResourceManager.GetString("BackstagePanelStrNumberOfSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri cartella del tracciato.
        /// </summary>
        public static string BackstagePanelStrOpenFileLocation {
            get {
                return ResourceManager.GetString("BackstagePanelStrOpenFileLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni.
        /// </summary>
        public static string BackstagePanelStrOptions {
            get {
                return ResourceManager.GetString("BackstagePanelStrOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervallo overview:.
        /// </summary>
        public static string BackstagePanelStrOverviewInterval {
            get {
                return ResourceManager.GetString("BackstagePanelStrOverviewInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data di nascita:.
        /// </summary>
        public static string BackstagePanelStrPatientBirthdate {
            get {
                return ResourceManager.GetString("BackstagePanelStrPatientBirthdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome paziente:.
        /// </summary>
        public static string BackstagePanelStrPatientName {
            get {
                return ResourceManager.GetString("BackstagePanelStrPatientName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Proprietà.
        /// </summary>
        public static string BackstagePanelStrProperties {
            get {
                return ResourceManager.GetString("BackstagePanelStrProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Durata effettiva:.
        /// </summary>
        public static string BackstagePanelStrRecordingActualDuration {
            get {
                return ResourceManager.GetString("BackstagePanelStrRecordingActualDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inizio registrazione:.
        /// </summary>
        public static string BackstagePanelStrRecordingBegin {
            get {
                return ResourceManager.GetString("BackstagePanelStrRecordingBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data Registrazione:.
        /// </summary>
        public static string BackstagePanelStrRecordingDate {
            get {
                return ResourceManager.GetString("BackstagePanelStrRecordingDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fine registrazione:.
        /// </summary>
        public static string BackstagePanelStrRecordingEnd {
            get {
                return ResourceManager.GetString("BackstagePanelStrRecordingEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Durata totale:.
        /// </summary>
        public static string BackstagePanelStrRecordingTotalDuration {
            get {
                return ResourceManager.GetString("BackstagePanelStrRecordingTotalDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Risoluzione:.
        /// </summary>
        public static string BackstagePanelStrResolution {
            get {
                return ResourceManager.GetString("BackstagePanelStrResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avanzamento review:.
        /// </summary>
        public static string BackstagePanelStrReviewProgress {
            get {
                return ResourceManager.GetString("BackstagePanelStrReviewProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Frequenza campionamento EEG:.
        /// </summary>
        public static string BackstagePanelStrSamplingFrequency {
            get {
                return ResourceManager.GetString("BackstagePanelStrSamplingFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni di cattura di schermo.
        /// </summary>
        public static string BackstagePanelStrScreenCaptureOptions {
            get {
                return ResourceManager.GetString("BackstagePanelStrScreenCaptureOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ordina per tempo.
        /// </summary>
        public static string BackstagePanelStrSortByTime {
            get {
                return ResourceManager.GetString("BackstagePanelStrSortByTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ordina per tipo.
        /// </summary>
        public static string BackstagePanelStrSortByType {
            get {
                return ResourceManager.GetString("BackstagePanelStrSortByType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo ordinamento:.
        /// </summary>
        public static string BackstagePanelStrSortType {
            get {
                return ResourceManager.GetString("BackstagePanelStrSortType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni di sistema.
        /// </summary>
        public static string BackstagePanelStrSystemOptions {
            get {
                return ResourceManager.GetString("BackstagePanelStrSystemOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni asse tempi.
        /// </summary>
        public static string BackstagePanelStrTimebarSettings {
            get {
                return ResourceManager.GetString("BackstagePanelStrTimebarSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursore del tempo:.
        /// </summary>
        public static string BackstagePanelStrTimeCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrTimeCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero totale:.
        /// </summary>
        public static string BackstagePanelStrTotalFiles {
            get {
                return ResourceManager.GetString("BackstagePanelStrTotalFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimensione totale:.
        /// </summary>
        public static string BackstagePanelStrTotalSize {
            get {
                return ResourceManager.GetString("BackstagePanelStrTotalSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursore x.
        /// </summary>
        public static string BackstagePanelStrVideo {
            get {
                return ResourceManager.GetString("BackstagePanelStrVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finestra video e cursore.
        /// </summary>
        public static string BackstagePanelStrVideoCursor {
            get {
                return ResourceManager.GetString("BackstagePanelStrVideoCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua:.
        /// </summary>
        public static string BackstagePreferencesLanguage {
            get {
                return ResourceManager.GetString("BackstagePreferencesLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per eseguire il cambio di lingua è necessario riavviare l&apos;applicazione.
        /// </summary>
        public static string BackstagePreferencesLanguageChangeMessage {
            get {
                return ResourceManager.GetString("BackstagePreferencesLanguageChangeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare la lingua. I nuovi elementi di interfaccia utente verranno visualizzati nella lingua selezionata non appena sia l&apos;interfaccia utente che l&apos;applicazione stessa saranno riavviati. Potrebbe essere necessaria una sessione supplementare di installazione..
        /// </summary>
        public static string BackstagePreferencesLanguageWarning {
            get {
                return ResourceManager.GetString("BackstagePreferencesLanguageWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cartella Screen recording:.
        /// </summary>
        public static string BackstageStrScreenRecordFolder {
            get {
                return ResourceManager.GetString("BackstageStrScreenRecordFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cartella screenshot:.
        /// </summary>
        public static string BackstageStrScreenshotFolder {
            get {
                return ResourceManager.GetString("BackstageStrScreenshotFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Usa DvPlay per la riproduzione dei video.
        /// </summary>
        public static string BackStageStrUseDvPlay {
            get {
                return ResourceManager.GetString("BackStageStrUseDvPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Usa MediaElement per la riproduzione dei video.
        /// </summary>
        public static string BackStageStrUseMediaElement {
            get {
                return ResourceManager.GetString("BackStageStrUseMediaElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Proteggi eventi.
        /// </summary>
        public static string BarCheckItemLockEvents {
            get {
                return ResourceManager.GetString("BarCheckItemLockEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Notch.
        /// </summary>
        public static string BarCheckItemNotch {
            get {
                return ResourceManager.GetString("BarCheckItemNotch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Velocità scroll automatico.
        /// </summary>
        public static string BarEditAutoScrollSpeed {
            get {
                return ResourceManager.GetString("BarEditAutoScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tempo di base.
        /// </summary>
        public static string BarEditItemBaseTime {
            get {
                return ResourceManager.GetString("BarEditItemBaseTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtro.
        /// </summary>
        public static string BarEditItemEventViewFilter {
            get {
                return ResourceManager.GetString("BarEditItemEventViewFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtra righe lista eventi in base ai campi inseriti.
        /// </summary>
        public static string BarEditItemEventViewFilterTooltip {
            get {
                return ResourceManager.GetString("BarEditItemEventViewFilterTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricerca.
        /// </summary>
        public static string BarEditItemEventViewSearch {
            get {
                return ResourceManager.GetString("BarEditItemEventViewSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricerca riga in base ai campi inseriti.
        /// </summary>
        public static string BarEditItemEventViewSearchTooltip {
            get {
                return ResourceManager.GetString("BarEditItemEventViewSearchTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Guadagno.
        /// </summary>
        public static string BarEditItemGain {
            get {
                return ResourceManager.GetString("BarEditItemGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtro High-Pass Hz.
        /// </summary>
        public static string BarEditItemHPFilter {
            get {
                return ResourceManager.GetString("BarEditItemHPFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtro Low-Pass Hz.
        /// </summary>
        public static string BarEditItemLPFilter {
            get {
                return ResourceManager.GetString("BarEditItemLPFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a {0} selezionato il {1}.
        /// </summary>
        public static string BarStaticStrMontageLocked {
            get {
                return ResourceManager.GetString("BarStaticStrMontageLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta i dati di bande di frequenza associati al montaggio corrente in un file in formato analizzatore..
        /// </summary>
        public static string ExportPanelAnalyserDescription {
            get {
                return ResourceManager.GetString("ExportPanelAnalyserDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta del tracciato in formato analizzatore EEG.
        /// </summary>
        public static string ExportPanelAnalyserHeader {
            get {
                return ResourceManager.GetString("ExportPanelAnalyserHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta il tracciato in un file di testo del formato ASCII.
        /// </summary>
        public static string ExportPanelASCIIDescription {
            get {
                return ResourceManager.GetString("ExportPanelASCIIDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta come file di testo (*.txt).
        /// </summary>
        public static string ExportPanelASCIIHeader {
            get {
                return ResourceManager.GetString("ExportPanelASCIIHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta il tracciato in un file EDF+, compatibile con tutti i sistemi EEG digitali compatibili.
        /// </summary>
        public static string ExportPanelEDFDescription {
            get {
                return ResourceManager.GetString("ExportPanelEDFDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta come file EDF+ (*.edf).
        /// </summary>
        public static string ExportPanelEDFHeader {
            get {
                return ResourceManager.GetString("ExportPanelEDFHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta gli Eventi univoci del montaggio corrente in un file in formato analizzatore.
        /// </summary>
        public static string ExportPanelEventsDescription {
            get {
                return ResourceManager.GetString("ExportPanelEventsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione eventi.
        /// </summary>
        public static string ExportPanelEventsHeader {
            get {
                return ResourceManager.GetString("ExportPanelEventsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione.
        /// </summary>
        public static string ExportPanelHeader {
            get {
                return ResourceManager.GetString("ExportPanelHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analisi (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuAnalyze {
            get {
                return ResourceManager.GetString("MenuAnalyze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analizzatore.
        /// </summary>
        public static string MenuAnalyzeAnalyzer {
            get {
                return ResourceManager.GetString("MenuAnalyzeAnalyzer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri.
        /// </summary>
        public static string MenuAnalyzeAnalyzerOpen {
            get {
                return ResourceManager.GetString("MenuAnalyzeAnalyzerOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione protocollo.
        /// </summary>
        public static string MenuAnalyzeAnalyzerProtocolSelection {
            get {
                return ResourceManager.GetString("MenuAnalyzeAnalyzerProtocolSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Matematica.
        /// </summary>
        public static string MenuAnalyzeMath {
            get {
                return ResourceManager.GetString("MenuAnalyzeMath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappa dell&apos;ampiezza.
        /// </summary>
        public static string MenuAnalyzeMathAmplitudeMap {
            get {
                return ResourceManager.GetString("MenuAnalyzeMathAmplitudeMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gestisci ERP.
        /// </summary>
        public static string MenuAnalyzeMathErpManager {
            get {
                return ResourceManager.GetString("MenuAnalyzeMathErpManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappa di Frequenza.
        /// </summary>
        public static string MenuAnalyzeMathFrequencyMap {
            get {
                return ResourceManager.GetString("MenuAnalyzeMathFrequencyMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup mappa.
        /// </summary>
        public static string MenuAnalyzeMathMapSetup {
            get {
                return ResourceManager.GetString("MenuAnalyzeMathMapSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Grafico dello Spettro.
        /// </summary>
        public static string MenuAnalyzeMathSpectrumGraph {
            get {
                return ResourceManager.GetString("MenuAnalyzeMathSpectrumGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri.
        /// </summary>
        public static string MenuAnalyzeLanrelorOpen {
            get {
                return ResourceManager.GetString("MenuAnalyzeLanrelorOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elaborazione.
        /// </summary>
        public static string MenuAnalyzeLanrelorProcess {
            get {
                return ResourceManager.GetString("MenuAnalyzeLanrelorProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup.
        /// </summary>
        public static string MenuAnalyzeLanrelorSetup {
            get {
                return ResourceManager.GetString("MenuAnalyzeLanrelorSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elaborazione.
        /// </summary>
        public static string MenuAnalyzeReactionMonitorProcess {
            get {
                return ResourceManager.GetString("MenuAnalyzeReactionMonitorProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup.
        /// </summary>
        public static string MenuAnalyzeReactionMonitorSetup {
            get {
                return ResourceManager.GetString("MenuAnalyzeReactionMonitorSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento Eventi.
        /// </summary>
        public static string MenuEventInsertAnnotation {
            get {
                return ResourceManager.GetString("MenuEventInsertAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento esempio per modifica colore.
        /// </summary>
        public static string MenuEventInsertCyanFlag {
            get {
                return ResourceManager.GetString("MenuEventInsertCyanFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento esempio per modifica colore.
        /// </summary>
        public static string MenuEventInsertGreenFlag {
            get {
                return ResourceManager.GetString("MenuEventInsertGreenFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento esempio per modifica colore.
        /// </summary>
        public static string MenuEventInsertMagentaFlag {
            get {
                return ResourceManager.GetString("MenuEventInsertMagentaFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci Nota.
        /// </summary>
        public static string MenuEventInsertNote {
            get {
                return ResourceManager.GetString("MenuEventInsertNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento esempio per modifica colore.
        /// </summary>
        public static string MenuEventInsertOrangeFlag {
            get {
                return ResourceManager.GetString("MenuEventInsertOrangeFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento esempio per modifica colore.
        /// </summary>
        public static string MenuEventInsertRedFlag {
            get {
                return ResourceManager.GetString("MenuEventInsertRedFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva nuovo intervallo pre-registrazione.
        /// </summary>
        public static string MenuEventInsertTrigger {
            get {
                return ResourceManager.GetString("MenuEventInsertTrigger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuFile {
            get {
                return ResourceManager.GetString("MenuFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esci.
        /// </summary>
        public static string MenuFileExitExit {
            get {
                return ResourceManager.GetString("MenuFileExitExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dati analizzatore.
        /// </summary>
        public static string MenuFileExportAnalyserData {
            get {
                return ResourceManager.GetString("MenuFileExportAnalyserData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ASCII.
        /// </summary>
        public static string MenuFileExportAscii {
            get {
                return ResourceManager.GetString("MenuFileExportAscii", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta come file di testo (*.txt).
        /// </summary>
        public static string MenuFileExportAsciiHint {
            get {
                return ResourceManager.GetString("MenuFileExportAsciiHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a EDF+.
        /// </summary>
        public static string MenuFileExportEdfPlus {
            get {
                return ResourceManager.GetString("MenuFileExportEdfPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a EDF+ (Da RAW).
        /// </summary>
        public static string MenuFileExportEdfPlusFromRaw {
            get {
                return ResourceManager.GetString("MenuFileExportEdfPlusFromRaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta da Sessione Raw EDF+ (*.edf).
        /// </summary>
        public static string MenuFileExportEdfPlusFromRawHint {
            get {
                return ResourceManager.GetString("MenuFileExportEdfPlusFromRawHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta il tracciato in un file EDF+ compatibile con tutti i sistemi di hardware/software EEG.
        /// </summary>
        public static string MenuFileExportEdfPlusHint {
            get {
                return ResourceManager.GetString("MenuFileExportEdfPlusHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Eventi.
        /// </summary>
        public static string MenuFileExportEvents {
            get {
                return ResourceManager.GetString("MenuFileExportEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Report.
        /// </summary>
        public static string MenuFileReport {
            get {
                return ResourceManager.GetString("MenuFileReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia pagina EEG.
        /// </summary>
        public static string MenuFileReportCopyEegPageToReport {
            get {
                return ResourceManager.GetString("MenuFileReportCopyEegPageToReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri report.
        /// </summary>
        public static string MenuFileReportOpenReport {
            get {
                return ResourceManager.GetString("MenuFileReportOpenReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File standard.
        /// </summary>
        public static string MenuFileStandard {
            get {
                return ResourceManager.GetString("MenuFileStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa.
        /// </summary>
        public static string MenuFileStandardPrint {
            get {
                return ResourceManager.GetString("MenuFileStandardPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invia a stampante il montaggio corrente.
        /// </summary>
        public static string MenuFileStandardPrintHint {
            get {
                return ResourceManager.GetString("MenuFileStandardPrintHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup stampa.
        /// </summary>
        public static string MenuFileStandardPrintSetup {
            get {
                return ResourceManager.GetString("MenuFileStandardPrintSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aiuto (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuHelp {
            get {
                return ResourceManager.GetString("MenuHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aiuto.
        /// </summary>
        public static string MenuHelpHelp {
            get {
                return ResourceManager.GetString("MenuHelpHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni su OpticalBoard.
        /// </summary>
        public static string MenuHelpHelpAbout {
            get {
                return ResourceManager.GetString("MenuHelpHelpAbout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sito web Zendeza.
        /// </summary>
        public static string MenuHelpHelpCompanyHomepage {
            get {
                return ResourceManager.GetString("MenuHelpHelpCompanyHomepage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aiuto su OpticalBoard.
        /// </summary>
        public static string MenuHelpHelpHelp {
            get {
                return ResourceManager.GetString("MenuHelpHelpHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indice.
        /// </summary>
        public static string MenuHelpHelpIndex {
            get {
                return ResourceManager.GetString("MenuHelpHelpIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorciatoie.
        /// </summary>
        public static string MenuHelpShortcuts {
            get {
                return ResourceManager.GetString("MenuHelpShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a HL7 (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuHL7 {
            get {
                return ResourceManager.GetString("MenuHL7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Export Flag.
        /// </summary>
        public static string MenuHL7ExportFlag {
            get {
                return ResourceManager.GetString("MenuHL7ExportFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Export Pdf.
        /// </summary>
        public static string MenuHL7ExportPdf {
            get {
                return ResourceManager.GetString("MenuHL7ExportPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Export Testo.
        /// </summary>
        public static string MenuHL7ExportText {
            get {
                return ResourceManager.GetString("MenuHL7ExportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Principale.
        /// </summary>
        public static string MenuHome {
            get {
                return ResourceManager.GetString("MenuHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia video.
        /// </summary>
        public static string MenuHomeStandardCopyScreenToReport {
            get {
                return ResourceManager.GetString("MenuHomeStandardCopyScreenToReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cattura immagine.
        /// </summary>
        public static string MenuHomeStandardScreenshotCapture {
            get {
                return ResourceManager.GetString("MenuHomeStandardScreenshotCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cattura video schermo.
        /// </summary>
        public static string MenuHomeStandardScreenVideoCapture {
            get {
                return ResourceManager.GetString("MenuHomeStandardScreenVideoCapture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci campi (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuInsertFields {
            get {
                return ResourceManager.GetString("MenuInsertFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anteprima dei campi.
        /// </summary>
        public static string MenuInsertFieldsFieldsPreview {
            get {
                return ResourceManager.GetString("MenuInsertFieldsFieldsPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Visibilità campi.
        /// </summary>
        public static string MenuInsertFieldsFieldsVisible {
            get {
                return ResourceManager.GetString("MenuInsertFieldsFieldsVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci campi.
        /// </summary>
        public static string MenuInsertFieldsInsertFields {
            get {
                return ResourceManager.GetString("MenuInsertFieldsInsertFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggio (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuMontage {
            get {
                return ResourceManager.GetString("MenuMontage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni.
        /// </summary>
        public static string MenuMontageSettings {
            get {
                return ResourceManager.GetString("MenuMontageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra montaggio.
        /// </summary>
        public static string MenuMontageView {
            get {
                return ResourceManager.GetString("MenuMontageView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Navigazione.
        /// </summary>
        public static string MenuNavigation {
            get {
                return ResourceManager.GetString("MenuNavigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riduzione (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuReduction {
            get {
                return ResourceManager.GetString("MenuReduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup.
        /// </summary>
        public static string MenuReductionSetup {
            get {
                return ResourceManager.GetString("MenuReductionSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica.
        /// </summary>
        public static string MenuReductionSetupEdit {
            get {
                return ResourceManager.GetString("MenuReductionSetupEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strumenti.
        /// </summary>
        public static string MenuReductionTools {
            get {
                return ResourceManager.GetString("MenuReductionTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anteprima.
        /// </summary>
        public static string MenuReductionToolsPreview {
            get {
                return ResourceManager.GetString("MenuReductionToolsPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Protocollo.
        /// </summary>
        public static string MenuReductionToolsProtocol {
            get {
                return ResourceManager.GetString("MenuReductionToolsProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esegui.
        /// </summary>
        public static string MenuReductionToolsRun {
            get {
                return ResourceManager.GetString("MenuReductionToolsRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia.
        /// </summary>
        public static string MenuReviewCopyLines {
            get {
                return ResourceManager.GetString("MenuReviewCopyLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursori.
        /// </summary>
        public static string MenuReviewCursor {
            get {
                return ResourceManager.GetString("MenuReviewCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursore multiple.
        /// </summary>
        public static string MenuReviewCursorAdvancedCursor {
            get {
                return ResourceManager.GetString("MenuReviewCursorAdvancedCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursore unico.
        /// </summary>
        public static string MenuReviewCursorMultipleCursor {
            get {
                return ResourceManager.GetString("MenuReviewCursorMultipleCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursori doppi.
        /// </summary>
        public static string MenuReviewCursorRulerCursor {
            get {
                return ResourceManager.GetString("MenuReviewCursorRulerCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica.
        /// </summary>
        public static string MenuReviewEdit {
            get {
                return ResourceManager.GetString("MenuReviewEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglia.
        /// </summary>
        public static string MenuReviewEditCutLines {
            get {
                return ResourceManager.GetString("MenuReviewEditCutLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella.
        /// </summary>
        public static string MenuReviewEditDeleteLines {
            get {
                return ResourceManager.GetString("MenuReviewEditDeleteLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Deseleziona tutto.
        /// </summary>
        public static string MenuReviewEditDeselectAllLines {
            get {
                return ResourceManager.GetString("MenuReviewEditDeselectAllLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inverti selezione.
        /// </summary>
        public static string MenuReviewEditInvertSelection {
            get {
                return ResourceManager.GetString("MenuReviewEditInvertSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lascia tutto.
        /// </summary>
        public static string MenuReviewEditKeepLines {
            get {
                return ResourceManager.GetString("MenuReviewEditKeepLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incolla.
        /// </summary>
        public static string MenuReviewEditPastLines {
            get {
                return ResourceManager.GetString("MenuReviewEditPastLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona tutto.
        /// </summary>
        public static string MenuReviewEditSelectAllLines {
            get {
                return ResourceManager.GetString("MenuReviewEditSelectAllLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Eventi (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuReviewEvents {
            get {
                return ResourceManager.GetString("MenuReviewEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri/Chiudi.
        /// </summary>
        public static string MenuReviewEventsOpenClose {
            get {
                return ResourceManager.GetString("MenuReviewEventsOpenClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Griglia/lista degli Eventi.
        /// </summary>
        public static string MenuReviewEventsOpenCloseHint {
            get {
                return ResourceManager.GetString("MenuReviewEventsOpenCloseHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina precedente.
        /// </summary>
        public static string MenuReviewIntervalBackward {
            get {
                return ResourceManager.GetString("MenuReviewIntervalBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Torna all&apos;inizio della pagina corrente del tracciato.
        /// </summary>
        public static string MenuReviewIntervalBackwardHint {
            get {
                return ResourceManager.GetString("MenuReviewIntervalBackwardHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina successiva.
        /// </summary>
        public static string MenuReviewIntervalForward {
            get {
                return ResourceManager.GetString("MenuReviewIntervalForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Passa alla pagina successiva del tracciato.
        /// </summary>
        public static string MenuReviewIntervalForwardHint {
            get {
                return ResourceManager.GetString("MenuReviewIntervalForwardHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Navigazione.
        /// </summary>
        public static string MenuReviewNavigation {
            get {
                return ResourceManager.GetString("MenuReviewNavigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indietro automatico.
        /// <remarks>
        /// Attiva o disattiva lo scorrimento del tracciato &quot;Indietro&quot;.
        /// </remarks>
        /// </summary>
        public static string MenuReviewNavigationAutoBackward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationAutoBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avanti automatico.
        /// <remarks>
        /// Attiva o disattiva lo scorrimento del tracciato &quot;Avanti&quot;.
        /// </remarks>
        /// </summary>
        public static string MenuReviewNavigationAutoForward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationAutoForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inizio.
        /// </summary>
        public static string MenuReviewNavigationBegin {
            get {
                return ResourceManager.GetString("MenuReviewNavigationBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fine.
        /// </summary>
        public static string MenuReviewNavigationEnd {
            get {
                return ResourceManager.GetString("MenuReviewNavigationEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento precedente.
        /// </summary>
        public static string MenuReviewNavigationEventBackward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationEventBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento succesivo.
        /// </summary>
        public static string MenuReviewNavigationEventForward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationEventForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vai al tempo....
        /// </summary>
        public static string MenuReviewNavigationGoToTime {
            get {
                return ResourceManager.GetString("MenuReviewNavigationGoToTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina precedente.
        /// </summary>
        public static string MenuReviewNavigationPageBackward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationPageBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina successiva.
        /// </summary>
        public static string MenuReviewNavigationPageForward {
            get {
                return ResourceManager.GetString("MenuReviewNavigationPageForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Play/Pausa.
        /// </summary>
        public static string MenuReviewNavigationPlayVideo {
            get {
                return ResourceManager.GetString("MenuReviewNavigationPlayVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Video.
        /// </summary>
        public static string MenuReviewVideo {
            get {
                return ResourceManager.GetString("MenuReviewVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Espandi/Comprimi.
        /// </summary>
        public static string MenuReviewVideoDisplayOnSecondScreen {
            get {
                return ResourceManager.GetString("MenuReviewVideoDisplayOnSecondScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Espande/Comprime il riquadro video all&apos;interno del tracciato o in una finestra separata.
        /// </summary>
        public static string MenuReviewVideoDisplayOnSecondScreenHint {
            get {
                return ResourceManager.GetString("MenuReviewVideoDisplayOnSecondScreenHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finestra mobile.
        /// </summary>
        public static string MenuReviewVideoFloat {
            get {
                return ResourceManager.GetString("MenuReviewVideoFloat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apre la finestra video così da permetterne lo spostamento in altre posizioni dell&apos;interfaccia utente.
        /// </summary>
        public static string MenuReviewVideoFloatHint {
            get {
                return ResourceManager.GetString("MenuReviewVideoFloatHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri/Chiudi.
        /// </summary>
        public static string MenuReviewVideoOpenClose {
            get {
                return ResourceManager.GetString("MenuReviewVideoOpenClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riquadro del video.
        /// </summary>
        public static string MenuReviewVideoOpenCloseHint {
            get {
                return ResourceManager.GetString("MenuReviewVideoOpenCloseHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sessioni (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuSessions {
            get {
                return ResourceManager.GetString("MenuSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anonizimza esame.
        /// </summary>
        public static string MenuStandardAnonymize {
            get {
                return ResourceManager.GetString("MenuStandardAnonymize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Blocca utente.
        /// </summary>
        public static string MenuStandardLockDown {
            get {
                return ResourceManager.GetString("MenuStandardLockDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cambia utente.
        /// </summary>
        public static string MenuStandardSwitchUser {
            get {
                return ResourceManager.GetString("MenuStandardSwitchUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strumenti (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuTools {
            get {
                return ResourceManager.GetString("MenuTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizioni elettrodi.
        /// </summary>
        public static string MenuToolsElectrodePosition {
            get {
                return ResourceManager.GetString("MenuToolsElectrodePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista impedenze.
        /// </summary>
        public static string MenuToolsImpedanceView {
            get {
                return ResourceManager.GetString("MenuToolsImpedanceView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggio.
        /// </summary>
        public static string MenuToolsMontage {
            get {
                return ResourceManager.GetString("MenuToolsMontage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Archivio montaggi.
        /// </summary>
        public static string MenuToolsMontageArchive {
            get {
                return ResourceManager.GetString("MenuToolsMontageArchive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione montaggio.
        /// </summary>
        public static string MenuToolsMontageDisplayMontageWindow {
            get {
                return ResourceManager.GetString("MenuToolsMontageDisplayMontageWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica.
        /// </summary>
        public static string MenuToolsMontageModify {
            get {
                return ResourceManager.GetString("MenuToolsMontageModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricarica.
        /// </summary>
        public static string MenuToolsMontageReload {
            get {
                return ResourceManager.GetString("MenuToolsMontageReload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string MenuToolsMontageSave {
            get {
                return ResourceManager.GetString("MenuToolsMontageSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva tutto.
        /// </summary>
        public static string MenuToolsMontageSaveAll {
            get {
                return ResourceManager.GetString("MenuToolsMontageSaveAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva con nome.
        /// </summary>
        public static string MenuToolsMontageSaveAs {
            get {
                return ResourceManager.GetString("MenuToolsMontageSaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tracciato.
        /// </summary>
        public static string MenuToolsTrace {
            get {
                return ResourceManager.GetString("MenuToolsTrace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Notch.
        /// </summary>
        public static string MenuToolsTraceNotch {
            get {
                return ResourceManager.GetString("MenuToolsTraceNotch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom.
        /// </summary>
        public static string MenuToolsZoom {
            get {
                return ResourceManager.GetString("MenuToolsZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom ON/OFF.
        /// </summary>
        public static string MenuToolsZoomOnOff {
            get {
                return ResourceManager.GetString("MenuToolsZoomOnOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finestra (contestuale).
        ///
        ///F1 per informazioni.
        /// </summary>
        public static string MenuWindow {
            get {
                return ResourceManager.GetString("MenuWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finestre disponibili.
        /// </summary>
        public static string MenuWindowAvailableWindows {
            get {
                return ResourceManager.GetString("MenuWindowAvailableWindows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finestra.
        /// </summary>
        public static string MenuWindowWindow {
            get {
                return ResourceManager.GetString("MenuWindowWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Affianca orizzontalmente.
        /// </summary>
        public static string MenuWindowWindowTileHorizontal {
            get {
                return ResourceManager.GetString("MenuWindowWindowTileHorizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Doppio schermo orizzontale.
        /// </summary>
        public static string MenuWindowWindowTileHorizontalDoubleScreen {
            get {
                return ResourceManager.GetString("MenuWindowWindowTileHorizontalDoubleScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Affianca verticalmente.
        /// </summary>
        public static string MenuWindowWindowTileVertical {
            get {
                return ResourceManager.GetString("MenuWindowWindowTileVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Doppio schermo verticale.
        /// </summary>
        public static string MenuWindowWindowTileVerticalDoubleScreen {
            get {
                return ResourceManager.GetString("MenuWindowWindowTileVerticalDoubleScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non ci sono annotazioni nella sessione..
        /// </summary>
        public static string MessageNoAnnotationsToPrint {
            get {
                return ResourceManager.GetString("MessageNoAnnotationsToPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa fallita.
        /// </summary>
        public static string MessagePrintFailed {
            get {
                return ResourceManager.GetString("MessagePrintFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa è già utilizzata da {0}.
        /// </summary>
        public static string MsgAlreadyUsedBy {
            get {
                return ResourceManager.GetString("MsgAlreadyUsedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il report è archiviato.
        /// </summary>
        public static string MsgArchivedReport {
            get {
                return ResourceManager.GetString("MsgArchivedReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile creare il report.
        /// </summary>
        public static string MsgFailedToAdjustNewAnamnesisEnvironment {
            get {
                return ResourceManager.GetString("MsgFailedToAdjustNewAnamnesisEnvironment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile creare il report.
        /// </summary>
        public static string MsgFailedToAdjustNewReportEnvironment {
            get {
                return ResourceManager.GetString("MsgFailedToAdjustNewReportEnvironment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile creare il report.
        /// </summary>
        public static string MsgFailedToCreateAnamnesis {
            get {
                return ResourceManager.GetString("MsgFailedToCreateAnamnesis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile creare il report.
        /// </summary>
        public static string MsgFailedToCreateReport {
            get {
                return ResourceManager.GetString("MsgFailedToCreateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile aprire il report.
        /// </summary>
        public static string MsgFailedToOpenReport {
            get {
                return ResourceManager.GetString("MsgFailedToOpenReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa è bloccata da operazione backgroud sul file. Provare successivamente.
        /// </summary>
        public static string MsgLockedByBackgroundCopy {
            get {
                return ResourceManager.GetString("MsgLockedByBackgroundCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa non accessibile in esclusiva.
        /// </summary>
        public static string MsgNotExclusiveAccessReport {
            get {
                return ResourceManager.GetString("MsgNotExclusiveAccessReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa è disponibile offline.
        /// </summary>
        public static string MsgOffLineResource {
            get {
                return ResourceManager.GetString("MsgOffLineResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a In sola lettura.
        /// </summary>
        public static string MsgReadOnly {
            get {
                return ResourceManager.GetString("MsgReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa per la creazione di un nuovo report non è accessibile in scrittura..
        /// </summary>
        public static string MsgReadOnlyJetResourceOnCreateReport {
            get {
                return ResourceManager.GetString("MsgReadOnlyJetResourceOnCreateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a In sola lettura.
        /// </summary>
        public static string MsgReadOnlyReport {
            get {
                return ResourceManager.GetString("MsgReadOnlyReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa per la tipologia mediante la quale viene reso accessibile il tracciato non è scrivibile.
        /// </summary>
        public static string MsgReadOnlyResource {
            get {
                return ResourceManager.GetString("MsgReadOnlyResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Le modifiche hanno prodotto effetti nel tracciato o report corrente. Si vogliono salvare le modifiche?.
        /// </summary>
        public static string MsgSaveChanges {
            get {
                return ResourceManager.GetString("MsgSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per utilizzare questa funzionalità devi disporre della licenza software professionale &quot;Screen Capture&quot;.
        /// </summary>
        public static string MsgScnLibInstall {
            get {
                return ResourceManager.GetString("MsgScnLibInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona un percorso in cui salvare lo screenshot.
        /// </summary>
        public static string MsgSelectScreenShotFilePath {
            get {
                return ResourceManager.GetString("MsgSelectScreenShotFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona un percorso in cui salvare il video.
        /// </summary>
        public static string MsgSelectVideoScreenCaptureFilePath {
            get {
                return ResourceManager.GetString("MsgSelectVideoScreenCaptureFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per utilizzare questa funzionalità devi installare Snagit e disporre della licenza software professionale “Screen Capture”.
        /// </summary>
        public static string MsgSnagitInstall {
            get {
                return ResourceManager.GetString("MsgSnagitInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La risorsa non è definita.
        /// </summary>
        public static string MsgUndefinedResource {
            get {
                return ResourceManager.GetString("MsgUndefinedResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mancante.
        /// </summary>
        public static string NotPresentPanelStrNotPresent {
            get {
                return ResourceManager.GetString("NotPresentPanelStrNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervallo di Analisi.
        /// </summary>
        public static string PanelAnalyserComboAnalysisInterval {
            get {
                return ResourceManager.GetString("PanelAnalyserComboAnalysisInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Collega lunghezza pagina overview.
        /// </summary>
        public static string PanelAnalyserStrLinkPageLengthToOverview {
            get {
                return ResourceManager.GetString("PanelAnalyserStrLinkPageLengthToOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra cursore vuoto.
        /// </summary>
        public static string PanelAnalyserStrShowEmptyCursor {
            get {
                return ResourceManager.GetString("PanelAnalyserStrShowEmptyCursor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra pannello tempi eventi.
        /// </summary>
        public static string PanelAnalyserStrShowTimeEventsControl {
            get {
                return ResourceManager.GetString("PanelAnalyserStrShowTimeEventsControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva/disattiva vista a due colonne.
        /// </summary>
        public static string PanelAnalyserStrToggleOneTwoColumns {
            get {
                return ResourceManager.GetString("PanelAnalyserStrToggleOneTwoColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gruppi.
        /// </summary>
        public static string RibbonPageGroupMontageGroups {
            get {
                return ResourceManager.GetString("RibbonPageGroupMontageGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parametri.
        /// </summary>
        public static string RibbonPageGroupMontageParameters {
            get {
                return ResourceManager.GetString("RibbonPageGroupMontageParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riferimento.
        /// </summary>
        public static string RibbonPageGroupReference {
            get {
                return ResourceManager.GetString("RibbonPageGroupReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elaborazione in corso: {0}/{1}.
        /// </summary>
        public static string StrAnalyserProcessingStatus {
            get {
                return ResourceManager.GetString("StrAnalyserProcessingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anamnesi.
        /// </summary>
        public static string StrAnamnesis {
            get {
                return ResourceManager.GetString("StrAnamnesis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anonimo-.
        /// </summary>
        public static string StrAnonymousPatientPrefix {
            get {
                return ResourceManager.GetString("StrAnonymousPatientPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia Auto-scroll Indietro.
        /// </summary>
        public static string StrAutoScrollBackwardStart {
            get {
                return ResourceManager.GetString("StrAutoScrollBackwardStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia Auto-scroll Avanti.
        /// </summary>
        public static string StrAutoScrollForwardStart {
            get {
                return ResourceManager.GetString("StrAutoScrollForwardStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (8.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeEightPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeEightPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (15.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeFifteenPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeFifteenPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (4.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeFourPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeFourPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Massimo.
        /// </summary>
        public static string StrAutoScrollSpeedTypeMax {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (0.5).
        /// </summary>
        public static string StrAutoScrollSpeedTypeOnePagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeOnePagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina ogni 3 secondi.
        /// </summary>
        public static string StrAutoScrollSpeedTypeOnePagesPerThreeSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeOnePagesPerThreeSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/2 sec.
        /// </summary>
        public static string StrAutoScrollSpeedTypeOnePagesPerTwoSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeOnePagesPerTwoSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (6.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeSixPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeSixPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (10.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeTenPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeTenPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagine/sec (2.0).
        /// </summary>
        public static string StrAutoScrollSpeedTypeTwoPagesPerSec {
            get {
                return ResourceManager.GetString("StrAutoScrollSpeedTypeTwoPagesPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Arresta Auto-scroll.
        /// </summary>
        public static string StrAutoScrollStop {
            get {
                return ResourceManager.GetString("StrAutoScrollStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data di nascita.
        /// </summary>
        public static string StrBirthdate {
            get {
                return ResourceManager.GetString("StrBirthdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla.
        /// </summary>
        public static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile copiato nel report corrispondente alla sessione è stato precedentemente chiuso.
        /// </summary>
        public static string StrCannotCopyToClosedReport {
            get {
                return ResourceManager.GetString("StrCannotCopyToClosedReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile copiato nel report corrispondente alla sessione perchè il report non esiste o non è memorizzato correttamente..
        /// </summary>
        public static string StrCannotCopyToNotExistingOrNotYetSavedReport {
            get {
                return ResourceManager.GetString("StrCannotCopyToNotExistingOrNotYetSavedReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impossibile visualizzare il tempo di base...
        /// </summary>
        public static string StrCannotDisplayBasetime {
            get {
                return ResourceManager.GetString("StrCannotDisplayBasetime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è stato possibile aprire il manuale di installazione.
        /// </summary>
        public static string StrCannotOpenManual {
            get {
                return ResourceManager.GetString("StrCannotOpenManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni media (AVG).
        /// </summary>
        public static string StrCaptionAvgSetup {
            get {
                return ResourceManager.GetString("StrCaptionAvgSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni eventi.
        /// </summary>
        public static string StrCaptionEventSetup {
            get {
                return ResourceManager.GetString("StrCaptionEventSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calcolo Esterno.
        /// </summary>
        public static string StrCaptionExternalCalculation {
            get {
                return ResourceManager.GetString("StrCaptionExternalCalculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calcolo statistica HFO.
        /// </summary>
        public static string StrCaptionHfoStatisticCalculation {
            get {
                return ResourceManager.GetString("StrCaptionHfoStatisticCalculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Statistica HFO.
        /// </summary>
        public static string StrCaptionHfoStatisticSetup {
            get {
                return ResourceManager.GetString("StrCaptionHfoStatisticSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni mappa.
        /// </summary>
        public static string StrCaptionMapSetup {
            get {
                return ResourceManager.GetString("StrCaptionMapSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni Montaggio.
        /// </summary>
        public static string StrCaptionMontageSetup {
            get {
                return ResourceManager.GetString("StrCaptionMontageSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analizzatore.
        /// </summary>
        public static string StrCaptionPanelAnalyser {
            get {
                return ResourceManager.GetString("StrCaptionPanelAnalyser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Eventi.
        /// </summary>
        public static string StrCaptionPanelEvents {
            get {
                return ResourceManager.GetString("StrCaptionPanelEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappe.
        /// </summary>
        public static string StrCaptionPanelMaps {
            get {
                return ResourceManager.GetString("StrCaptionPanelMaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappa Ampiezza.
        /// </summary>
        public static string StrCaptionPanelMapsAmplitude {
            get {
                return ResourceManager.GetString("StrCaptionPanelMapsAmplitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappa Frequenza.
        /// </summary>
        public static string StrCaptionPanelMapsFrequency {
            get {
                return ResourceManager.GetString("StrCaptionPanelMapsFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strumento di misura.
        /// </summary>
        public static string StrCaptionPanelMeasureTool {
            get {
                return ResourceManager.GetString("StrCaptionPanelMeasureTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gestione montaggi.
        /// </summary>
        public static string StrCaptionPanelMontage {
            get {
                return ResourceManager.GetString("StrCaptionPanelMontage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impedenze in Offline.
        /// </summary>
        public static string StrCaptionPanelOfflineImpedances {
            get {
                return ResourceManager.GetString("StrCaptionPanelOfflineImpedances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lanrelor.
        /// </summary>
        public static string StrCaptionPanelPeryst {
            get {
                return ResourceManager.GetString("StrCaptionPanelPeryst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorciatoie.
        /// </summary>
        public static string StrCaptionPanelShortcuts {
            get {
                return ResourceManager.GetString("StrCaptionPanelShortcuts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Video.
        /// </summary>
        public static string StrCaptionPanelVideo {
            get {
                return ResourceManager.GetString("StrCaptionPanelVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni Lanrelor.
        /// </summary>
        public static string StrCaptionLanrelorSetup {
            get {
                return ResourceManager.GetString("StrCaptionLanrelorSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni stampante.
        /// </summary>
        public static string StrCaptionPrinterSetup {
            get {
                return ResourceManager.GetString("StrCaptionPrinterSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Città.
        /// </summary>
        public static string StrCity {
            get {
                return ResourceManager.GetString("StrCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Conclusioni.
        /// </summary>
        public static string StrConclusions {
            get {
                return ResourceManager.GetString("StrConclusions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il bit di configurazione %d è diverso.
        /// </summary>
        public static string StrConnectMismatch {
            get {
                return ResourceManager.GetString("StrConnectMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Testo.
        /// </summary>
        public static string StrContent {
            get {
                return ResourceManager.GetString("StrContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nazione.
        /// </summary>
        public static string StrCountry {
            get {
                return ResourceManager.GetString("StrCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Corrente.
        /// </summary>
        public static string StrCurrentPage {
            get {
                return ResourceManager.GetString("StrCurrentPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a montaggio.
        /// </summary>
        public static string StrDerivation {
            get {
                return ResourceManager.GetString("StrDerivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dottore.
        /// </summary>
        public static string StrDoctor {
            get {
                return ResourceManager.GetString("StrDoctor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore nella conversione in PDF.
        /// </summary>
        public static string StrErrorInPdfConversion {
            get {
                return ResourceManager.GetString("StrErrorInPdfConversion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore nell&apos;accesso al database.
        /// </summary>
        public static string StrErrorWithLogin {
            get {
                return ResourceManager.GetString("StrErrorWithLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a È stato rilevato un errore inaspettato nel sistema gestione/Interscambio esami..
        /// </summary>
        public static string StrErrorWorkingWithExchangeDatabase {
            get {
                return ResourceManager.GetString("StrErrorWorkingWithExchangeDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per tutte le linee.
        /// </summary>
        public static string StrEventMarkerReferenceTypeDtoAllLines {
            get {
                return ResourceManager.GetString("StrEventMarkerReferenceTypeDtoAllLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per linea singola.
        /// </summary>
        public static string StrEventMarkerReferenceTypeDtoSingleLine {
            get {
                return ResourceManager.GetString("StrEventMarkerReferenceTypeDtoSingleLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice.
        /// </summary>
        public static string StrExamCode {
            get {
                return ResourceManager.GetString("StrExamCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Commento.
        /// </summary>
        public static string StrExamComment {
            get {
                return ResourceManager.GetString("StrExamComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Medico Refertazione.
        /// </summary>
        public static string StrExamDoctor {
            get {
                return ResourceManager.GetString("StrExamDoctor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ospedale.
        /// </summary>
        public static string StrExamHospital {
            get {
                return ResourceManager.GetString("StrExamHospital", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note.
        /// </summary>
        public static string StrExamInformation {
            get {
                return ResourceManager.GetString("StrExamInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni aggiuntive.
        /// </summary>
        public static string StrExamInformation1 {
            get {
                return ResourceManager.GetString("StrExamInformation1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Marker di esame.
        /// </summary>
        public static string StrExamMarker {
            get {
                return ResourceManager.GetString("StrExamMarker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data esame.
        /// </summary>
        public static string StrExamRecordingDate {
            get {
                return ResourceManager.GetString("StrExamRecordingDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Richiedente.
        /// </summary>
        public static string StrExamRequiring {
            get {
                return ResourceManager.GetString("StrExamRequiring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tecnico.
        /// </summary>
        public static string StrExamTechnician {
            get {
                return ResourceManager.GetString("StrExamTechnician", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esci.
        /// </summary>
        public static string StrExit {
            get {
                return ResourceManager.GetString("StrExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta Flag Completato.
        /// </summary>
        public static string StrExportFlagCompleted {
            get {
                return ResourceManager.GetString("StrExportFlagCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta Pdf Completato.
        /// </summary>
        public static string StrExportPdfCompleted {
            get {
                return ResourceManager.GetString("StrExportPdfCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Femminile.
        /// </summary>
        public static string StrFemale {
            get {
                return ResourceManager.GetString("StrFemale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni tracciato.
        /// </summary>
        public static string StrFileInformation {
            get {
                return ResourceManager.GetString("StrFileInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string StrFirstName {
            get {
                return ResourceManager.GetString("StrFirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup delle bande di frequenza.
        /// </summary>
        public static string StrFrequencyBandSetup {
            get {
                return ResourceManager.GetString("StrFrequencyBandSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a la funzione non è disponibile.
        /// </summary>
        public static string StrFunctionNotAvailable {
            get {
                return ResourceManager.GetString("StrFunctionNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Femminile.
        /// </summary>
        public static string StrGenderFemale {
            get {
                return ResourceManager.GetString("StrGenderFemale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maschile.
        /// </summary>
        public static string StrGenderMale {
            get {
                return ResourceManager.GetString("StrGenderMale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Altezza.
        /// </summary>
        public static string StrHeight {
            get {
                return ResourceManager.GetString("StrHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ospedale.
        /// </summary>
        public static string StrHospital {
            get {
                return ResourceManager.GetString("StrHospital", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ID-1.
        /// </summary>
        public static string StrID1 {
            get {
                return ResourceManager.GetString("StrID1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ID-2.
        /// </summary>
        public static string StrID2 {
            get {
                return ResourceManager.GetString("StrID2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Info.
        /// </summary>
        public static string StrInfo {
            get {
                return ResourceManager.GetString("StrInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci.
        /// </summary>
        public static string StrInsert {
            get {
                return ResourceManager.GetString("StrInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci Campi.
        /// </summary>
        public static string StrInsertFields {
            get {
                return ResourceManager.GetString("StrInsertFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Compagnia assicurativa.
        /// </summary>
        public static string StrInsuranceCompany {
            get {
                return ResourceManager.GetString("StrInsuranceCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero assicurazione.
        /// </summary>
        public static string StrInsuranceNumber {
            get {
                return ResourceManager.GetString("StrInsuranceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è possibile procede con l&apos;esportazione in quanto la risorsa non è disponibile per accesso esclusivo.
        /// </summary>
        public static string StrIsNotPossibleToExportDueToNotEsclusiveAccess {
            get {
                return ResourceManager.GetString("StrIsNotPossibleToExportDueToNotEsclusiveAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è possibile procedere con l&apos;esportazione in quanto la risorsa non risulta in sola lettura o non è disponibile mediante un percorso UNC.
        /// </summary>
        public static string StrIsNotPossibleToExportDueToNotReadOnlyResourceOrNotUNCPath {
            get {
                return ResourceManager.GetString("StrIsNotPossibleToExportDueToNotReadOnlyResourceOrNotUNCPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero di test soddisfanti criteri di selezione selezionati: {0}.
        /// </summary>
        public static string StrItems {
            get {
                return ResourceManager.GetString("StrItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cognome.
        /// </summary>
        public static string StrLastName {
            get {
                return ResourceManager.GetString("StrLastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista dei campi.
        /// </summary>
        public static string StrListOfFields {
            get {
                return ResourceManager.GetString("StrListOfFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nubile.
        /// </summary>
        public static string StrMaiden {
            get {
                return ResourceManager.GetString("StrMaiden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maschile.
        /// </summary>
        public static string StrMale {
            get {
                return ResourceManager.GetString("StrMale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Marker.
        /// </summary>
        public static string StrMarker {
            get {
                return ResourceManager.GetString("StrMarker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Marker di Lettura.
        /// </summary>
        public static string StrMarkerRead {
            get {
                return ResourceManager.GetString("StrMarkerRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salvataggio files Lanrelor....
        /// </summary>
        public static string StrMessageArchivingLanrelorFiles {
            get {
                return ResourceManager.GetString("StrMessageArchivingLanrelorFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non vuole terminare l&apos;elaborazioni?.
        /// </summary>
        public static string StrMessageConfirmStopEegAnalyser {
            get {
                return ResourceManager.GetString("StrMessageConfirmStopEegAnalyser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si vuole terminare l&apos;esportazione?.
        /// </summary>
        public static string StrMessageConfirmStopExport {
            get {
                return ResourceManager.GetString("StrMessageConfirmStopExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione non disponibile, attendere la conclusione di eventuali altri procedimenti d&apos;esportazione in corso.
        /// </summary>
        public static string StrMessageErrorExportBusy {
            get {
                return ResourceManager.GetString("StrMessageErrorExportBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione dati fallita.
        /// </summary>
        public static string StrMessageExportDataFailed {
            get {
                return ResourceManager.GetString("StrMessageExportDataFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione completata con successo.
        /// </summary>
        public static string StrMessageExportSucceeded {
            get {
                return ResourceManager.GetString("StrMessageExportSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione in Excel non riuscita. Per eseguire quest&apos;attività è necessario che Microsoft Excel sia installato correttamente sul PC..
        /// </summary>
        public static string StrMessageExportToExcelFailed {
            get {
                return ResourceManager.GetString("StrMessageExportToExcelFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per avviare l&apos;analisi i tracciati visualizzati devono prima essere salvati..
        /// </summary>
        public static string StrMessageHaveToBeSavedBeforeExport {
            get {
                return ResourceManager.GetString("StrMessageHaveToBeSavedBeforeExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a purtroppo non sono stati rilevati eventi.
        /// </summary>
        public static string StrMessageHfoStatisticNoEvents {
            get {
                return ResourceManager.GetString("StrMessageHfoStatisticNoEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Percorso non valido. Specificare un percorso valido per archivio esportazioni eventi conformi G.TEC.
        /// </summary>
        public static string StrMessageInvalidPath {
            get {
                return ResourceManager.GetString("StrMessageInvalidPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Caricamento files lanrelor....
        /// </summary>
        public static string StrMessageLoadingLanrelorFiles {
            get {
                return ResourceManager.GetString("StrMessageLoadingLanrelorFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file specificato è già presente. Si vuole sovrascrivere il file?.
        /// </summary>
        public static string StrMessageOverwriteFileRequest {
            get {
                return ResourceManager.GetString("StrMessageOverwriteFileRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Velocità.
        /// </summary>
        public static string StrMessageSpeed {
            get {
                return ResourceManager.GetString("StrMessageSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a N.
        /// </summary>
        public static string StrModel {
            get {
                return ResourceManager.GetString("StrModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello.
        /// </summary>
        public static string StrModelType {
            get {
                return ResourceManager.GetString("StrModelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeArchivedCentralLocal {
            get {
                return ResourceManager.GetString("StrMontageListingTypeArchivedCentralLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeArchivedLocalCentral {
            get {
                return ResourceManager.GetString("StrMontageListingTypeArchivedLocalCentral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeCentralArchivedLocal {
            get {
                return ResourceManager.GetString("StrMontageListingTypeCentralArchivedLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeCentralLocalArchived {
            get {
                return ResourceManager.GetString("StrMontageListingTypeCentralLocalArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeLocalArchivedCentral {
            get {
                return ResourceManager.GetString("StrMontageListingTypeLocalArchivedCentral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggi mostrati nella colonna di destra, indicante la tipologia di appartenenza del montaggio..
        /// </summary>
        public static string StrMontageListingTypeLocalCentralArchived {
            get {
                return ResourceManager.GetString("StrMontageListingTypeLocalCentralArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il montaggio selezionato appartiene al gruppo dei montaggi standard. Il montaggio selezionato verrà inoltre messo in modalità in sola lettura come se fosse appartenente al gruppo AS RECORDED..
        /// </summary>
        public static string StrMontageSelectionLockedByAsRecorded {
            get {
                return ResourceManager.GetString("StrMontageSelectionLockedByAsRecorded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si è verificato un errore durante la connessione al server HL7.
        /// </summary>
        public static string StrMsgFailedConnectToServerHl7 {
            get {
                return ResourceManager.GetString("StrMsgFailedConnectToServerHl7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione.
        /// </summary>
        public static string StrMsgWarning {
            get {
                return ResourceManager.GetString("StrMsgWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No.
        /// </summary>
        public static string StrNo {
            get {
                return ResourceManager.GetString("StrNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non esiste alcuna matrice incrociata per collegare al tracciato.
        /// </summary>
        public static string StrNoCompatibleMatrix {
            get {
                return ResourceManager.GetString("StrNoCompatibleMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non permesso.
        /// </summary>
        public static string StrNotAllowed {
            get {
                return ResourceManager.GetString("StrNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ok.
        /// </summary>
        public static string StrOk {
            get {
                return ResourceManager.GetString("StrOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni.
        /// </summary>
        public static string StrOptions {
            get {
                return ResourceManager.GetString("StrOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Commenti paziente.
        /// </summary>
        public static string StrPatientComment {
            get {
                return ResourceManager.GetString("StrPatientComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provincia.
        /// </summary>
        public static string StrProvince {
            get {
                return ResourceManager.GetString("StrProvince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data Registrazione.
        /// </summary>
        public static string StrRecordingDate {
            get {
                return ResourceManager.GetString("StrRecordingDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Report.
        /// </summary>
        public static string StrReport {
            get {
                return ResourceManager.GetString("StrReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esaminatore.
        /// </summary>
        public static string StrReviewedBy {
            get {
                return ResourceManager.GetString("StrReviewedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervallo di tempo selezionato {0} - {1} e utente / i {2}.
        /// </summary>
        public static string StrSelectedIntervalAndUsers {
            get {
                return ResourceManager.GetString("StrSelectedIntervalAndUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionato &quot;{0}&quot; - &quot;{1}&quot;.
        /// </summary>
        public static string StrSelectedMontage {
            get {
                return ResourceManager.GetString("StrSelectedMontage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionato &quot;{0}&quot; - &quot;{1}&quot;.
        /// </summary>
        public static string StrSelectedMontageArchived {
            get {
                return ResourceManager.GetString("StrSelectedMontageArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionato &quot;{0}&quot; - &quot;{1}&quot;.
        /// </summary>
        public static string StrSelectedMontageSystem {
            get {
                return ResourceManager.GetString("StrSelectedMontageSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sesso.
        /// </summary>
        public static string StrSex {
            get {
                return ResourceManager.GetString("StrSex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MONTAGGIO.
        /// </summary>
        public static string StrShortcutCategoryTypeMontage {
            get {
                return ResourceManager.GetString("StrShortcutCategoryTypeMontage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a NAVIGAZIONE.
        /// </summary>
        public static string StrShortcutCategoryTypeNavigation {
            get {
                return ResourceManager.GetString("StrShortcutCategoryTypeNavigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a VIDEO.
        /// </summary>
        public static string StrShortcutCategoryTypeVideo {
            get {
                return ResourceManager.GetString("StrShortcutCategoryTypeVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a VISUALIZZAZIONE.
        /// </summary>
        public static string StrShortcutCategoryTypeVisualization {
            get {
                return ResourceManager.GetString("StrShortcutCategoryTypeVisualization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MOUSE.
        /// </summary>
        public static string StrShortcutCategoryTypeWheel {
            get {
                return ResourceManager.GetString("StrShortcutCategoryTypeWheel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezza pagina indietro.
        /// </summary>
        public static string StrShortcutKeyDescriptionBackHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionBackHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina indietro.
        /// </summary>
        public static string StrShortcutKeyDescriptionBackOnePage {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionBackOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorri indietro.
        /// </summary>
        public static string StrShortcutKeyDescriptionBackOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionBackOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom di ampiezza.
        /// </summary>
        public static string StrShortcutKeyDescriptionControlWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionControlWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom di ampiezza.
        /// </summary>
        public static string StrShortcutKeyDescriptionControlWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionControlWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Decrementa guadagno master.
        /// </summary>
        public static string StrShortcutKeyDescriptionDecreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionDecreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Decrementa velocità di scroll automatico.
        /// </summary>
        public static string StrShortcutKeyDescriptionDecreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionDecreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va all&apos;inizio dell&apos;esame.
        /// </summary>
        public static string StrShortcutKeyDescriptionExamBegin {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionExamBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va alla fine dell&apos;esame.
        /// </summary>
        public static string StrShortcutKeyDescriptionExamEnd {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionExamEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mezza pagina avanti.
        /// </summary>
        public static string StrShortcutKeyDescriptionForwardHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionForwardHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina avanti.
        /// </summary>
        public static string StrShortcutKeyDescriptionForwardOnePage {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionForwardOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorri in avanti.
        /// </summary>
        public static string StrShortcutKeyDescriptionForwardOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionForwardOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento seguente.
        /// </summary>
        public static string StrShortcutKeyDescriptionGotoNextEvent {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionGotoNextEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervallo successivo.
        /// </summary>
        public static string StrShortcutKeyDescriptionGotoNextInterval {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionGotoNextInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Evento precedente.
        /// </summary>
        public static string StrShortcutKeyDescriptionGotoPreviousEvent {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionGotoPreviousEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intervallo precedente.
        /// </summary>
        public static string StrShortcutKeyDescriptionGotoPreviousInterval {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionGotoPreviousInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa guadagno master.
        /// </summary>
        public static string StrShortcutKeyDescriptionIncreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionIncreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa velocità di scroll automatico.
        /// </summary>
        public static string StrShortcutKeyDescriptionIncreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionIncreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutKeyDescriptionShiftWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionShiftWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutKeyDescriptionShiftWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionShiftWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Play/Stop video.
        /// </summary>
        public static string StrShortcutKeyDescriptionTogglePlayVideo {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionTogglePlayVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia/Arresta scroll indietro.
        /// </summary>
        public static string StrShortcutKeyDescriptionToggleScrollBack {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionToggleScrollBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia/Arresta scroll in avanti.
        /// </summary>
        public static string StrShortcutKeyDescriptionToggleScrollForward {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionToggleScrollForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scroll giù.
        /// </summary>
        public static string StrShortcutKeyDescriptionWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scroll su.
        /// </summary>
        public static string StrShortcutKeyDescriptionWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutKeyDescriptionWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in indietro, metà pagina alla volta. Si ferma all&apos;inizio dell&apos;esame. Funziona solo con montaggi con 18 e 19 linee..
        /// </summary>
        public static string StrShortcutLongDescriptionBackHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionBackHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre al tracciato in indietro, una pagina alla volta. Si ferma all&apos;inizio dell&apos;esame. Funziona solo con montaggi con 18 e 19 linee..
        /// </summary>
        public static string StrShortcutLongDescriptionBackOnePage {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionBackOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in indietro, un secondo alla volta. Si ferma all&apos;inizio dell&apos;esame..
        /// </summary>
        public static string StrShortcutLongDescriptionBackOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionBackOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom di ampiezza.
        /// </summary>
        public static string StrShortcutLongDescriptionControlWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionControlWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom di ampiezza.
        /// </summary>
        public static string StrShortcutLongDescriptionControlWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionControlWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Decrementa guadagno master.
        /// </summary>
        public static string StrShortcutLongDescriptionDecreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionDecreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Decrementa velocità di scroll automatico.
        /// </summary>
        public static string StrShortcutLongDescriptionDecreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionDecreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in avanti, fino all&apos;inizio esame.
        /// </summary>
        public static string StrShortcutLongDescriptionExamBegin {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionExamBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in avanti, fino alla fine esame.
        /// </summary>
        public static string StrShortcutLongDescriptionExamEnd {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionExamEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in avanti, metà pagina alla volta. Si ferma alla fine dell&apos;esame. Funziona solo con montaggi con 18 e 19 linee.
        /// </summary>
        public static string StrShortcutLongDescriptionForwardHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionForwardHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in avanti, una pagina alla volta. Si ferma alla fine dell&apos;esame. Funziona solo con montaggi con 18 e 19 linee..
        /// </summary>
        public static string StrShortcutLongDescriptionForwardOnePage {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionForwardOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre il tracciato in avanti, un secondo alla volta. Si ferma alla fine dell&apos;esame..
        /// </summary>
        public static string StrShortcutLongDescriptionForwardOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionForwardOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va all&apos;evento successivo.
        /// </summary>
        public static string StrShortcutLongDescriptionGotoNextEvent {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionGotoNextEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va all&apos;intervallo successivo.
        /// </summary>
        public static string StrShortcutLongDescriptionGotoNextInterval {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionGotoNextInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va all&apos;evento precedente.
        /// </summary>
        public static string StrShortcutLongDescriptionGotoPreviousEvent {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionGotoPreviousEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Va all&apos;intervallo precedente.
        /// </summary>
        public static string StrShortcutLongDescriptionGotoPreviousInterval {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionGotoPreviousInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa guadagno master.
        /// </summary>
        public static string StrShortcutLongDescriptionIncreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionIncreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa velocità di scroll automatico.
        /// </summary>
        public static string StrShortcutLongDescriptionIncreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionIncreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica l&apos;ultimo montaggio archiviato.
        /// </summary>
        public static string StrShortcutLongDescriptionMontageArchived {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionMontageArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica il montaggio di sistema all&apos;apparecchiatura corrente.
        /// </summary>
        public static string StrShortcutLongDescriptionMontageSystem {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionMontageSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutLongDescriptionShiftWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionShiftWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutLongDescriptionShiftWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionShiftWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia/arresta la visualizzazione del video, se caricato.
        /// </summary>
        public static string StrShortcutLongDescriptionTogglePlayVideo {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionTogglePlayVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia/Arresta scroll automatio del tracciato all&apos;indietro. Cambio della direzione di scorrimento del tracciato quando lo scorrimento è già stato avviato..
        /// </summary>
        public static string StrShortcutLongDescriptionToggleScrollBack {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionToggleScrollBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avvia/Arresta scroll automatio del tracciato in avanti. Cambio della direzione di scorrimento del tracciato quando lo scorrimento è già stato avviato..
        /// </summary>
        public static string StrShortcutLongDescriptionToggleScrollForward {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionToggleScrollForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Navigazione lungo le pagine del tracciato in avanti.
        /// </summary>
        public static string StrShortcutLongDescriptionWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Navigazione lungo le pagine del tracciato all&apos;indietro.
        /// </summary>
        public static string StrShortcutLongDescriptionWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutLongDescriptionWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre indietro metà pagina.
        /// </summary>
        public static string StrShortcutShortDescriptionBackHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionBackHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre indietro una pagina.
        /// </summary>
        public static string StrShortcutShortDescriptionBackOnePage {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionBackOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre indietro un secondo.
        /// </summary>
        public static string StrShortcutShortDescriptionBackOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionBackOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Decrementa amplificazione.
        /// </summary>
        public static string StrShortcutShortDescriptionControlWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionControlWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa amplificazione.
        /// </summary>
        public static string StrShortcutShortDescriptionControlWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionControlWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valore guadagno master.
        /// </summary>
        public static string StrShortcutShortDescriptionDecreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionDecreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diminuisci la velocità di scroll.
        /// </summary>
        public static string StrShortcutShortDescriptionDecreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionDecreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Display all&apos;inizio dei test.
        /// </summary>
        public static string StrShortcutShortDescriptionExamBegin {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionExamBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Display alla fine dei test.
        /// </summary>
        public static string StrShortcutShortDescriptionExamEnd {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionExamEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorri avanti metà pagina.
        /// </summary>
        public static string StrShortcutShortDescriptionForwardHalfPage {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionForwardHalfPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorri avanti una pagina.
        /// </summary>
        public static string StrShortcutShortDescriptionForwardOnePage {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionForwardOnePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorre avanti un secondo.
        /// </summary>
        public static string StrShortcutShortDescriptionForwardOneSecond {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionForwardOneSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Display su prossimo evento.
        /// </summary>
        public static string StrShortcutShortDescriptionGotoNextEvent {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionGotoNextEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a visualizza su intervallo seguente.
        /// </summary>
        public static string StrShortcutShortDescriptionGotoNextInterval {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionGotoNextInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diplay su evento precedente.
        /// </summary>
        public static string StrShortcutShortDescriptionGotoPreviousEvent {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionGotoPreviousEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diplay su intervallo precedente.
        /// </summary>
        public static string StrShortcutShortDescriptionGotoPreviousInterval {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionGotoPreviousInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aumenta guadagno master.
        /// </summary>
        public static string StrShortcutShortDescriptionIncreaseMasterGain {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionIncreaseMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incrementa la velocità di scroll.
        /// </summary>
        public static string StrShortcutShortDescriptionIncreaseScrollSpeed {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionIncreaseScrollSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Diplay con ultimo montaggio archiviato.
        /// </summary>
        public static string StrShortcutShortDescriptionMontageArchived {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionMontageArchived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Display con montaggio di sistema corrente.
        /// </summary>
        public static string StrShortcutShortDescriptionMontageSystem {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionMontageSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutShortDescriptionShiftWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionShiftWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zoom temporale.
        /// </summary>
        public static string StrShortcutShortDescriptionShiftWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionShiftWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva/Disattiva la visualizzazione video se caricato.
        /// </summary>
        public static string StrShortcutShortDescriptionTogglePlayVideo {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionTogglePlayVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva/Disattiva lo scroll indietro.
        /// </summary>
        public static string StrShortcutShortDescriptionToggleScrollBack {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionToggleScrollBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva/Disattiva lo scroll avanti.
        /// </summary>
        public static string StrShortcutShortDescriptionToggleScrollForward {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionToggleScrollForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scroll pagina giù.
        /// </summary>
        public static string StrShortcutShortDescriptionWheelDown {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionWheelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scroll pagina su.
        /// </summary>
        public static string StrShortcutShortDescriptionWheelUp {
            get {
                return ResourceManager.GetString("StrShortcutShortDescriptionWheelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a non gestito dall&apos;impostatore secondario.
        /// </summary>
        public static string StrSrcReferenceNotManagedbyViewer {
            get {
                return ResourceManager.GetString("StrSrcReferenceNotManagedbyViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strada.
        /// </summary>
        public static string StrStreet {
            get {
                return ResourceManager.GetString("StrStreet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Telefono casa.
        /// </summary>
        public static string StrTelephoneHome {
            get {
                return ResourceManager.GetString("StrTelephoneHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Telefono ufficio.
        /// </summary>
        public static string StrTelephoneWork {
            get {
                return ResourceManager.GetString("StrTelephoneWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inizio traccia.
        /// </summary>
        public static string StrTraceBegin {
            get {
                return ResourceManager.GetString("StrTraceBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Traccia fine.
        /// </summary>
        public static string StrTraceEnd {
            get {
                return ResourceManager.GetString("StrTraceEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Utente.
        /// </summary>
        public static string StrUser {
            get {
                return ResourceManager.GetString("StrUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione, durante le operazioni di login l&apos;indicazione del tempo di base viene disabilitata.
        /// </summary>
        public static string StrWarningDisplayBasetime {
            get {
                return ResourceManager.GetString("StrWarningDisplayBasetime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso.
        /// </summary>
        public static string StrWeight {
            get {
                return ResourceManager.GetString("StrWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Whole.
        /// </summary>
        public static string StrWhole {
            get {
                return ResourceManager.GetString("StrWhole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Whole Trace.
        /// </summary>
        public static string StrWholeTrace {
            get {
                return ResourceManager.GetString("StrWholeTrace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sola Lettura.
        /// </summary>
        public static string StrWindowsTitleSuffixReadOnly {
            get {
                return ResourceManager.GetString("StrWindowsTitleSuffixReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sì.
        /// </summary>
        public static string StrYes {
            get {
                return ResourceManager.GetString("StrYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Medico di base.
        /// </summary>
        public static string StrZip {
            get {
                return ResourceManager.GetString("StrZip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup impostazioni bande di frequenza.
        /// </summary>
        public static string ViewAnalyserSetupStringCaption {
            get {
                return ResourceManager.GetString("ViewAnalyserSetupStringCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analizzatore.
        /// </summary>
        public static string ViewAnalyserStringCaption {
            get {
                return ResourceManager.GetString("ViewAnalyserStringCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Terminate.
        /// </summary>
        public static string ViewAnalyserStringDone {
            get {
                return ResourceManager.GetString("ViewAnalyserStringDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elaborazione in corso.
        /// </summary>
        public static string ViewAnalyserStringProcessing {
            get {
                return ResourceManager.GetString("ViewAnalyserStringProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova annotazione.
        /// </summary>
        public static string ViewReviewXStrNewAnnotation {
            get {
                return ResourceManager.GetString("ViewReviewXStrNewAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La nota è stata memorizzata nel disco. Le registrazioni cominciano all&apos;uscita se non diversamente indicato. Cursore video attivo se mostra.
        /// </summary>
        public static string ViewReviewXStrNewNote {
            get {
                return ResourceManager.GetString("ViewReviewXStrNewNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ok (F11).
        /// </summary>
        public static string WindowAboutButtonOk {
            get {
                return ResourceManager.GetString("WindowAboutButtonOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni su Zendeza.OpticalBoard.
        /// </summary>
        public static string WindowAboutCaption {
            get {
                return ResourceManager.GetString("WindowAboutCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a HFO Algorytm (c) &apos;Zendeza srl&apos;.
        /// </summary>
        public static string WindowAboutStrHfoCopyright {
            get {
                return ResourceManager.GetString("WindowAboutStrHfoCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zendeza.OpticalBoard (c) &apos;Zendeza srl&apos;.
        /// </summary>
        public static string WindowAboutStrLegalCopyright {
            get {
                return ResourceManager.GetString("WindowAboutStrLegalCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Zendeza.OpticalBoard è un prodotto di &apos;Zendeza srl&apos;.
        /// </summary>
        public static string WindowAboutStrManufactured {
            get {
                return ResourceManager.GetString("WindowAboutStrManufactured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Versione.
        /// </summary>
        public static string WindowAboutStrVersion {
            get {
                return ResourceManager.GetString("WindowAboutStrVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona tutti.
        /// </summary>
        public static string WindowAvgSetupButtonSelectAll {
            get {
                return ResourceManager.GetString("WindowAvgSetupButtonSelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Deseleziona tutti.
        /// </summary>
        public static string WindowAvgSetupButtonSelectNone {
            get {
                return ResourceManager.GetString("WindowAvgSetupButtonSelectNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni media (AVG).
        /// </summary>
        public static string WindowAvgSetupCaption {
            get {
                return ResourceManager.GetString("WindowAvgSetupCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elettrodo.
        /// </summary>
        public static string WindowAvgSetupColumnHeaderElectrodeLabel {
            get {
                return ResourceManager.GetString("WindowAvgSetupColumnHeaderElectrodeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Partecipa al Averaging.
        /// </summary>
        public static string WindowAvgSetupColumnHeaderPresentInAvg {
            get {
                return ResourceManager.GetString("WindowAvgSetupColumnHeaderPresentInAvg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Processa con analizzatore.
        ///Combinazione di tasti: Alt + Y.
        /// </summary>
        public static string WindowEegBarButtonAnalyserProcess {
            get {
                return ResourceManager.GetString("WindowEegBarButtonAnalyserProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a As Recorded.
        ///Combinazione di tasti: Alt + I.
        /// </summary>
        public static string WindowEegBarButtonAsRecorded {
            get {
                return ResourceManager.GetString("WindowEegBarButtonAsRecorded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni media (AVG).
        ///Combinazione di tasti: Alt + A.
        /// </summary>
        public static string WindowEegBarButtonAvgSetup {
            get {
                return ResourceManager.GetString("WindowEegBarButtonAvgSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Chiudi tutto.
        ///Combinazione di tasti: Alt + Q
        /// </summary>
        public static string WindowEegBarButtonCollapseAll {
            get {
                return ResourceManager.GetString("WindowEegBarButtonCollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Duplica e blocca.
        ///Combinazione di tasti: Alt + M.
        /// </summary>
        public static string WindowEegBarButtonDuplicateAndLock {
            get {
                return ResourceManager.GetString("WindowEegBarButtonDuplicateAndLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni eventi.
        ///Combinazione di tasti: Alt + B.
        /// </summary>
        public static string WindowEegBarButtonEventsSetup {
            get {
                return ResourceManager.GetString("WindowEegBarButtonEventsSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Espando tutto.
        ///Combinazione di tasti: Alt + W.
        /// </summary>
        public static string WindowEegBarButtonExpandAll {
            get {
                return ResourceManager.GetString("WindowEegBarButtonExpandAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calcolo esterno.
        ///Combinazione di tasti: Alt + Z.
        /// </summary>
        public static string WindowEegBarButtonExternalCalculation {
            get {
                return ResourceManager.GetString("WindowEegBarButtonExternalCalculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Processa gli HFO.
        ///Combinazione di tasti: Alt + H.
        /// </summary>
        public static string WindowEegBarButtonHfoProcess {
            get {
                return ResourceManager.GetString("WindowEegBarButtonHfoProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Statistica HFO.
        ///Combinazione di tasti: Alt + S.
        /// </summary>
        public static string WindowEegBarButtonHfoStatisticSetup {
            get {
                return ResourceManager.GetString("WindowEegBarButtonHfoStatisticSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup dell&apos; impostatore secondario.
        ///Combinazione di tasti:Alt + D.
        /// </summary>
        public static string WindowEegBarButtonSrcSetup {
            get {
                return ResourceManager.GetString("WindowEegBarButtonSrcSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fast Ripple (80 - 160Hz).
        ///Combinazione di tasti: Alt + V.
        /// </summary>
        public static string WindowEegBarCheckHfoFastRipple {
            get {
                return ResourceManager.GetString("WindowEegBarCheckHfoFastRipple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gamma band (30 - 80Hz).
        ///Combinazione di tasti: Alt + F.
        /// </summary>
        public static string WindowEegBarCheckHfoGamma {
            get {
                return ResourceManager.GetString("WindowEegBarCheckHfoGamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripple (80 - 250Hz).
        ///Combinazione di tasti: Alt + R.
        /// </summary>
        public static string WindowEegBarCheckHfoRipple {
            get {
                return ResourceManager.GetString("WindowEegBarCheckHfoRipple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spiking activity (15 - 20Hz).
        ///Combinazione di tasti: Alt + P.
        /// </summary>
        public static string WindowEegBarCheckHfoSpike {
            get {
                return ResourceManager.GetString("WindowEegBarCheckHfoSpike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nascondi la sezione delle hardbands.
        /// </summary>
        public static string WindowEegRibbonBarButtonAnalyserHideCaption {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarButtonAnalyserHideCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Processa con analizzatore.
        /// </summary>
        public static string WindowEegRibbonBarButtonAnalyserProcess {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarButtonAnalyserProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Processa gli HFO.
        /// </summary>
        public static string WindowEegRibbonBarButtonHfoProcess {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarButtonHfoProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Statistica HFO.
        /// </summary>
        public static string WindowEegRibbonBarButtonHfoStatisticSetup {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarButtonHfoStatisticSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fast Ripple (80 - 160Hz).
        /// </summary>
        public static string WindowEegRibbonBarCheckHfoFastRipple {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarCheckHfoFastRipple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gamma band (30 - 80Hz).
        /// </summary>
        public static string WindowEegRibbonBarCheckHfoGamma {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarCheckHfoGamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripple (80 - 250Hz).
        /// </summary>
        public static string WindowEegRibbonBarCheckHfoRipple {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarCheckHfoRipple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spiking activity (15 - 20Hz).
        /// </summary>
        public static string WindowEegRibbonBarCheckHfoSpike {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarCheckHfoSpike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni analizzatore.
        /// </summary>
        public static string WindowEegRibbonBarSubItemAnalyserOptions {
            get {
                return ResourceManager.GetString("WindowEegRibbonBarSubItemAnalyserOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Eventi.
        /// </summary>
        public static string WindowEegRibbonPageEvents {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzati.
        /// </summary>
        public static string WindowEegRibbonPageGroupCustom {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generali.
        /// </summary>
        public static string WindowEegRibbonPageGroupGeneral {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a HFO Eventi.
        /// </summary>
        public static string WindowEegRibbonPageGroupHfoEvents {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupHfoEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a HFO Eventi Visibilità.
        /// </summary>
        public static string WindowEegRibbonPageGroupHfoEventsVisibility {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupHfoEventsVisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Statistiche HFO.
        /// </summary>
        public static string WindowEegRibbonPageGroupHfoStatistics {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupHfoStatistics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappe.
        /// </summary>
        public static string WindowEegRibbonPageGroupMap {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Videocontrollo.
        /// </summary>
        public static string WindowEegRibbonPageGroupObservation {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupObservation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lanrelor.
        /// </summary>
        public static string WindowEegRibbonPageGroupLanrelor {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupLanrelor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reaction Analyser.
        /// </summary>
        public static string WindowEegRibbonPageGroupReactionMonitor {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupReactionMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Respirazione del Sonno.
        /// </summary>
        public static string WindowEegRibbonPageGroupSleepRespiration {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupSleepRespiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sleep Scoring.
        /// </summary>
        public static string WindowEegRibbonPageGroupSleepScoring {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupSleepScoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strumenti.
        /// </summary>
        public static string WindowEegRibbonPageGroupTools {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageGroupTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento rapido Eventi.
        /// </summary>
        public static string WindowEegRibbonPageQuickInsertionEvents {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageQuickInsertionEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sonno.
        /// </summary>
        public static string WindowEegRibbonPageSleep {
            get {
                return ResourceManager.GetString("WindowEegRibbonPageSleep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggio di linee.
        /// </summary>
        public static string WindowEegStrMontageLines {
            get {
                return ResourceManager.GetString("WindowEegStrMontageLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggio bloccato sul tracciato.
        /// </summary>
        public static string WindowEegStrMontageLocked {
            get {
                return ResourceManager.GetString("WindowEegStrMontageLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Montaggio polisonnografico.
        /// </summary>
        public static string WindowEegStrMontagePolygraphic {
            get {
                return ResourceManager.GetString("WindowEegStrMontagePolygraphic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ok (F11).
        /// </summary>
        public static string WindowMarkerInfoButtonOk {
            get {
                return ResourceManager.GetString("WindowMarkerInfoButtonOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni dell&apos;evento.
        /// </summary>
        public static string WindowMarkerInfoCaption {
            get {
                return ResourceManager.GetString("WindowMarkerInfoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inizio:.
        /// </summary>
        public static string WindowMarkerInfoStrBeginTime {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrBeginTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operatore:.
        /// </summary>
        public static string WindowMarkerInfoStrBy {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Creato:.
        /// </summary>
        public static string WindowMarkerInfoStrCreated {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Durata:.
        /// </summary>
        public static string WindowMarkerInfoStrDuration {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fine:.
        /// </summary>
        public static string WindowMarkerInfoStrEndTime {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo evento:.
        /// </summary>
        public static string WindowMarkerInfoStrEventType {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrEventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo riferimento:.
        /// </summary>
        public static string WindowMarkerInfoStrReferenceType {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrReferenceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Testo:.
        /// </summary>
        public static string WindowMarkerInfoStrText {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non definito.
        /// </summary>
        public static string WindowMarkerInfoStrUndefined {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrUndefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiornato:.
        /// </summary>
        public static string WindowMarkerInfoStrUpdated {
            get {
                return ResourceManager.GetString("WindowMarkerInfoStrUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reaction monitor setup.
        /// </summary>
        public static string WindowReactionMonitorSetup {
            get {
                return ResourceManager.GetString("WindowReactionMonitorSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Categoria.
        /// </summary>
        public static string WindowShortcutGridHeaderCategory {
            get {
                return ResourceManager.GetString("WindowShortcutGridHeaderCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string WindowShortcutGridHeaderDescription {
            get {
                return ResourceManager.GetString("WindowShortcutGridHeaderDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorciatoia.
        /// </summary>
        public static string WindowShortcutGridHeaderShortcut {
            get {
                return ResourceManager.GetString("WindowShortcutGridHeaderShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non è possibile procedere con la duplicazione in quanto il tracciato è archiviato.
        /// </summary>
        public static string WindowsManagerMessageCannotDuplicate {
            get {
                return ResourceManager.GetString("WindowsManagerMessageCannotDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Setup impostazioni bande di frequenza.
        /// </summary>
        public static string WindowSrcSetupCaption {
            get {
                return ResourceManager.GetString("WindowSrcSetupCaption", resourceCulture);
            }
        }
    }
}
