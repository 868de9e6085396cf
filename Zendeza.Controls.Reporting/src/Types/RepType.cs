namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// Kind of document the editor writes; it picks the message sent when a new one is saved.
    /// </summary>
    public enum RepType
    {
        Unknown,
        Anamnesis,
        Report
    }
}
