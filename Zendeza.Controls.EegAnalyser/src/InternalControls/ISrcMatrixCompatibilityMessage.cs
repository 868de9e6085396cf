/*
 * Flag that controls whether the src-matrix-not-compatible message is shown.
 */
namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    internal interface ISrcMatrixCompatibilityMessage
    {
        bool ShowSrcMatrixNotCompatible { get; set; }
    }
}
