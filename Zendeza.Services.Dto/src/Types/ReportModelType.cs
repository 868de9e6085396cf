namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Whether a report model is a whole document or a user model.
    /// </summary>
    public enum ReportModelType
    {
        Whole,
        User
    }
}
