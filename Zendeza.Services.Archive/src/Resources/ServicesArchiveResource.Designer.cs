namespace Zendeza.Services.Archive.Resources {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ServicesArchiveResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ServicesArchiveResource() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zendeza.Services.Archive.Resources.ServicesArchiveResource", typeof(ServicesArchiveResource).Assembly);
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
        
        /// <summary>
        /// Cerca una stringa localizzata simile a Errore nel blocco& l&apos;esame.
        /// </summary>
        public static string ErrorCannotLockExam {
            get {
                return ResourceManager.GetString("ErrorCannotLockExam", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cerca una stringa localizzata simile a Errore nel rilassare l&apos;esame.
        /// </summary>
        public static string ErrorCannotUnlockExam {
            get {
                return ResourceManager.GetString("ErrorCannotUnlockExam", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cerca una stringa localizzata simile a L&apos;esame è bloccato da una copia di backup in esecuzione&amp;.
        /// </summary>
        public static string ErrorLockedByBackgroundTransfer {
            get {
                return ResourceManager.GetString("ErrorLockedByBackgroundTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cerca una stringa localizzata simile a Archiviata.
        /// </summary>
        public static string StrMarkerArchiving {
            get {
                return ResourceManager.GetString("StrMarkerArchiving", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cerca una stringa localizzata simile a Nessuno.
        /// </summary>
        public static string StrMarkerNone {
            get {
                return ResourceManager.GetString("StrMarkerNone", resourceCulture);
            }
        }
        
        /// <summary>
        /// Cerca una stringa localizzata simile a Letta.
        /// </summary>
        public static string StrMarkerRead {
            get {
                return ResourceManager.GetString("StrMarkerRead", resourceCulture);
            }
        }
    }
}
