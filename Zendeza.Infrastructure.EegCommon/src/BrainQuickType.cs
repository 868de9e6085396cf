namespace Zendeza.Infrastructure.EegCommon
{
    /// <summary>
    /// The flavour of the program that hosts the EEG reviewer.
    /// </summary>
    public enum BrainQuickType
    {
        BrainQuick,
        Light,
        Viewer,
        Bam,
        BrainQuickViewer,
        BrainQuickNoMohi,
        BrainQuickMontageView,
        Normal,
        Bristol,
        BristolResearch,
        Zendeza
    }
}
