/*
 * Selects which of the two players the video panel renders with.
 */
namespace Zendeza.Controls.Video.Types
{
    public enum VideoRenderEngineType
    {
        WpfMediaElement,
        DvPlayControl,
    }
}
