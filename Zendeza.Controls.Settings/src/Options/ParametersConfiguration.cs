/*
 * Holds one boolean flag and a wrapper that stores it through WithConfig; until that call, the
 * wrapper's configuration stays null.
 */
namespace Zendeza.Controls.Settings.Options;
public class ParametersConfiguration
{
    public bool IsBrainQuick { get; set; }
}


public class ParametersConfigurationOptions
{
    public ParametersConfiguration parametersConfiguration { get; private set; }
    public void WithConfig(ParametersConfiguration config)
    {
        this.parametersConfiguration = config;
    }
}
