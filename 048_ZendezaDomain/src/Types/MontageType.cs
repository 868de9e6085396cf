namespace Zendeza.Domain.Types
{
    public enum MontageType
    {
        Archived,
        System,
        Central,
        Raw,
        AsRecorded,
    }
}
