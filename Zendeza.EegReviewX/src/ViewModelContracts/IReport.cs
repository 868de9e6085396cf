namespace Zendeza.EegReviewX.ViewModelContracts
{
    /// <summary>
    /// A report window; the window manager marks the ones it closes itself.
    /// </summary>
    public interface IReport
    {
        bool IsClosedFromMainProgram { get; set; }
    }
}
