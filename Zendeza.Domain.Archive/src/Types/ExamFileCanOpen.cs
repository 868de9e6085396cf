namespace Zendeza.Domain.Archive.Types
{
    /// <summary>
    /// Indique si un fichier peut-être acceder en stockage classique (réseau, flux, ou local) ou d'une backup.
    /// </summary>
    public enum ExamFileCanOpen
    {
        /// <summary>
        /// Peut être utilisé.
        /// </summary>
        Yes,
        /// <summary>
        /// Déjà utilisé par un autre objet fonctionnel.
        /// </summary>
        AlreadyUsedBy,
        /// <summary>
        /// Ressource inconnue.
        /// </summary>
        UndefinedResource,
        /// <summary>
        /// Ressource hors ligne
        /// </summary>
        OfflineResource,
        /// <summary>
        /// Bloquée par une sauvegarde en cours.
        /// </summary>
        LockedByBackGroundCopy,
        /// <summary>
        /// Erreur, voir le message de l'exception.
        /// </summary>
        Error,
        /// <summary>
        /// Fichier absent du disque.
        /// </summary>
        FileNotPresent,
    }

}
