namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// Folder a report template belongs to: the user's own (Users) or the one shared by all (Whole).
    /// </summary>
    public enum RepModelType
    {
        User,
        WholeUsers
    }
}
