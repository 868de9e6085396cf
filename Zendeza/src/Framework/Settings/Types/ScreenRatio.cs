namespace Zendeza.Framework.Settings.Types
{
    /// <summary>
    /// Соотношение сторон экрана.
    /// </summary>
    public enum ScreenRatio
    {
        R_5_4 = 0,
    }
}
