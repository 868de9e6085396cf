namespace Zendeza.Controls.ReactionAnalyser.Resources {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX e quindi ricompilare con l'opzione /str oppure
    // rieseguire il generatore di risorse con Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ControlsReactionAnalyserResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlsReactionAnalyserResource() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Controls.ReactionAnalyser.Resources.ControlsReactionAnalyserResou" +
                            "rce", typeof(ControlsReactionAnalyserResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse utilizzando questa classe di risorse fortemente tipizzata.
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
        ///   Cerca una stringa localizzata simile a Active.
        /// </summary>
        public static string StrActive {
            get {
                return ResourceManager.GetString("StrActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a After.
        /// </summary>
        public static string StrAfter {
            get {
                return ResourceManager.GetString("StrAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Analysis Parameters.
        /// </summary>
        public static string StrAnalysisParameters {
            get {
                return ResourceManager.GetString("StrAnalysisParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a At least one band must be active.
        /// </summary>
        public static string StrAtLeastOneBand {
            get {
                return ResourceManager.GetString("StrAtLeastOneBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Before.
        /// </summary>
        public static string StrBefore {
            get {
                return ResourceManager.GetString("StrBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Restore Default Values.
        /// </summary>
        public static string StrCommandRestoreDefault {
            get {
                return ResourceManager.GetString("StrCommandRestoreDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Enter Name.
        /// </summary>
        public static string StrEnterName {
            get {
                return ResourceManager.GetString("StrEnterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Event Selection.
        /// </summary>
        public static string StrEventSelection {
            get {
                return ResourceManager.GetString("StrEventSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Frequency Bands.
        /// </summary>
        public static string StrFrequencyBands {
            get {
                return ResourceManager.GetString("StrFrequencyBands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Frequency Start.
        /// </summary>
        public static string StrFrequencyStart {
            get {
                return ResourceManager.GetString("StrFrequencyStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Frequency Stop.
        /// </summary>
        public static string StrFrequencyStop {
            get {
                return ResourceManager.GetString("StrFrequencyStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Name.
        /// </summary>
        public static string StrName {
            get {
                return ResourceManager.GetString("StrName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Post Analysis Time.
        /// </summary>
        public static string StrPostAnalysisTime {
            get {
                return ResourceManager.GetString("StrPostAnalysisTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pre Analysis Time.
        /// </summary>
        public static string StrPreAnalysisTime {
            get {
                return ResourceManager.GetString("StrPreAnalysisTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Absolute Power.
        /// </summary>
        public static string StrReactionAnalysisTrendTypeAbsolutePower {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypeAbsolutePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MDF.
        /// </summary>
        public static string StrReactionAnalysisTrendTypeMdf {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypeMdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MF.
        /// </summary>
        public static string StrReactionAnalysisTrendTypeMf {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypeMf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a PF.
        /// </summary>
        public static string StrReactionAnalysisTrendTypePf {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypePf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Relative Power.
        /// </summary>
        public static string StrReactionAnalysisTrendTypeRelativePower {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypeRelativePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a SEF.
        /// </summary>
        public static string StrReactionAnalysisTrendTypeSef {
            get {
                return ResourceManager.GetString("StrReactionAnalysisTrendTypeSef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reject Time.
        /// </summary>
        public static string StrRejectTime {
            get {
                return ResourceManager.GetString("StrRejectTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Threshold.
        /// </summary>
        public static string StrThreshold {
            get {
                return ResourceManager.GetString("StrThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Trend Type.
        /// </summary>
        public static string StrTrendType {
            get {
                return ResourceManager.GetString("StrTrendType", resourceCulture);
            }
        }
    }
}
