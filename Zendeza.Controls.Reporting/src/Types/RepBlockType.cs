namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// Folder a text block belongs to: the user's own (Users) or the one shared by all (Whole).
    /// </summary>
    public enum RepBlockType
    {
        User,
        WholeUsers
    }
}
