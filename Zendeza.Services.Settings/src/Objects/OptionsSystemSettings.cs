namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// System options: mains (notch) frequency and user interface language ("" for the default).
    /// </summary>
    public class OptionsSystemSettings
    {
        public double NotchFilterFrequency { get; set; } = 50;
        public string CurrentLanguage { get; set; } = string.Empty;
    }
}
