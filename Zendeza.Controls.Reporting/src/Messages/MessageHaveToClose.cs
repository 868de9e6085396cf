namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Mesage send when it has to close report or anamnesis report
    /// </summary>
    public sealed class MessageHaveToClose
    {
    }
}
