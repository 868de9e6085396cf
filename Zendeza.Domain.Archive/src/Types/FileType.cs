namespace Zendeza.Domain.Archive.Types
{
    /// <summary>
    /// IndiqueSi C'EST la trace la video ou le fichier event 
    /// </summary>
    public enum FileType
    {
        Eeg = 0,
        Video = 1,
        Event = 2,
    }
}
