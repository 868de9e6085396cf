namespace Zendeza.Controls.Eeg.Resources {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ControlsEegResource {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ControlsEegResource() {
        }

        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache, usata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Controls.Eeg.Resources.ControlsEegResource", typeof(ControlsEegResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite tramite questa classe di risorse fortemente tipizzata.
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
        ///   Cerca una stringa localizzata simile a Led &apos;Hide&apos;.
        /// </summary>
        public static string DerivationPanelPopupButtonInvertLines {
            get {
                return ResourceManager.GetString("DerivationPanelPopupButtonInvertLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Type&apos; (micro V).
        /// </summary>
        public static string DerivationPanelPopupChannelType {
            get {
                return ResourceManager.GetString("DerivationPanelPopupChannelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Gain&apos;.
        /// </summary>
        public static string DerivationPanelPopupCheckLinkedToMasterGain {
            get {
                return ResourceManager.GetString("DerivationPanelPopupCheckLinkedToMasterGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;High pass&apos; filter.
        /// </summary>
        public static string DerivationPanelPopupCheckLinkedToMasterHighPass {
            get {
                return ResourceManager.GetString("DerivationPanelPopupCheckLinkedToMasterHighPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Low pass&apos; filter.
        /// </summary>
        public static string DerivationPanelPopupCheckLinkedToMasterLowPass {
            get {
                return ResourceManager.GetString("DerivationPanelPopupCheckLinkedToMasterLowPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Notch&apos; filter.
        /// </summary>
        public static string DerivationPanelPopupCheckLinkedToMasterNotch {
            get {
                return ResourceManager.GetString("DerivationPanelPopupCheckLinkedToMasterNotch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Max. &apos;Clipping&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboClippingType {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboClippingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Line &apos;Color&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboColor {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Filter Type&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboFilterType {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboFilterType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Gain&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboGain {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;High Pass&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboHighPass {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboHighPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Line &apos;Type&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboLineType {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboLineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Low Pass&apos;.
        /// </summary>
        public static string DerivationPanelPopupComboLowPass {
            get {
                return ResourceManager.GetString("DerivationPanelPopupComboLowPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Channel &apos;Fs&apos; (Hz = n. samples/sec.).
        /// </summary>
        public static string DerivationPanelPopupSamplingFrequency {
            get {
                return ResourceManager.GetString("DerivationPanelPopupSamplingFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selected channels have &apos;different&apos; channels..
        /// </summary>
        public static string DerivationPanelPopupStrDifferentChannels {
            get {
                return ResourceManager.GetString("DerivationPanelPopupStrDifferentChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selected channels have &apos;different&apos; types..
        /// </summary>
        public static string DerivationPanelPopupStrDifferentTypes {
            get {
                return ResourceManager.GetString("DerivationPanelPopupStrDifferentTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Collapse &apos;annotation&apos;.
        /// </summary>
        public static string MarkersPanelPopupButtonAnnotationCollapse {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonAnnotationCollapse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Expand &apos;annotation&apos;.
        /// </summary>
        public static string MarkersPanelPopupButtonAnnotationExpand {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonAnnotationExpand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edit &apos;annotation&apos;.
        /// </summary>
        public static string MarkersPanelPopupButtonAnnotationModify {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonAnnotationModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Delete.
        /// </summary>
        public static string MarkersPanelPopupButtonDelete {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a &apos;Information&apos;.
        /// </summary>
        public static string MarkersPanelPopupButtonInfo {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Insert (betw marker &apos;{0}&apos; and my pointer).
        /// </summary>
        public static string MarkersPanelPopupButtonInsertPrefix {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonInsertPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reassign.
        /// </summary>
        public static string MarkersPanelPopupButtonReassign {
            get {
                return ResourceManager.GetString("MarkersPanelPopupButtonReassign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Change &apos;Text&apos;.
        /// </summary>
        public static string MarkersPanelPopupEditText {
            get {
                return ResourceManager.GetString("MarkersPanelPopupEditText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Custom.
        /// </summary>
        public static string MarkersPanelPopupSubItemCustom {
            get {
                return ResourceManager.GetString("MarkersPanelPopupSubItemCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sleep Respiration.
        /// </summary>
        public static string MarkersPanelPopupSubItemSleepRespiration {
            get {
                return ResourceManager.GetString("MarkersPanelPopupSubItemSleepRespiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sleep Scoring.
        /// </summary>
        public static string MarkersPanelPopupSubItemSleepScoring {
            get {
                return ResourceManager.GetString("MarkersPanelPopupSubItemSleepScoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Freq. &apos;1/s&apos;.
        /// </summary>
        public static string MeasureCursorPanelStrFrequency {
            get {
                return ResourceManager.GetString("MeasureCursorPanelStrFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cannot insert this &apos;{0}&apos; event under this mouse position.
        /// </summary>
        public static string StrCannotInsertEvent {
            get {
                return ResourceManager.GetString("StrCannotInsertEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annotation Insert.
        /// </summary>
        public static string StrCaptionDialogAnnotationInsert {
            get {
                return ResourceManager.GetString("StrCaptionDialogAnnotationInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annotation Update.
        /// </summary>
        public static string StrCaptionDialogAnnotationModify {
            get {
                return ResourceManager.GetString("StrCaptionDialogAnnotationModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a None.
        /// </summary>
        public static string StrClippingTypeAuto {
            get {
                return ResourceManager.GetString("StrClippingTypeAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a None.
        /// </summary>
        public static string StrClippingTypeNone {
            get {
                return ResourceManager.GetString("StrClippingTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lines.
        /// </summary>
        public static string StrGraphicLineTypeLines {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lines &amp; Numbers.
        /// </summary>
        public static string StrGraphicLineTypeLinesAndNumbers {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeLinesAndNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numbers.
        /// </summary>
        public static string StrGraphicLineTypeNumbers {
            get {
                return ResourceManager.GetString("StrGraphicLineTypeNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hide.
        /// </summary>
        public static string StrHide {
            get {
                return ResourceManager.GetString("StrHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserting.
        /// </summary>
        public static string StrMarkerInserting {
            get {
                return ResourceManager.GetString("StrMarkerInserting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Measuring.
        /// </summary>
        public static string StrMeasuring {
            get {
                return ResourceManager.GetString("StrMeasuring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a New.
        /// </summary>
        public static string StrNew {
            get {
                return ResourceManager.GetString("StrNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Not present.
        /// </summary>
        public static string StrNotPresent {
            get {
                return ResourceManager.GetString("StrNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Preview.
        /// </summary>
        public static string StrPreview {
            get {
                return ResourceManager.GetString("StrPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Custom.
        /// </summary>
        public static string StrReassignCustom {
            get {
                return ResourceManager.GetString("StrReassignCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Predefined.
        /// </summary>
        public static string StrReassignPredefined {
            get {
                return ResourceManager.GetString("StrReassignPredefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reduction.
        /// </summary>
        public static string StrReduction {
            get {
                return ResourceManager.GetString("StrReduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cursors distance.
        /// </summary>
        public static string StrTimeCursorsDistance {
            get {
                return ResourceManager.GetString("StrTimeCursorsDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Go to ....
        /// </summary>
        public static string StrTimeCursorsGoTo {
            get {
                return ResourceManager.GetString("StrTimeCursorsGoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hide.
        /// </summary>
        public static string StrTimeCursorsHide {
            get {
                return ResourceManager.GetString("StrTimeCursorsHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reassign ....
        /// </summary>
        public static string StrTimeCursorsReassign {
            get {
                return ResourceManager.GetString("StrTimeCursorsReassign", resourceCulture);
            }
        }
    }
}
