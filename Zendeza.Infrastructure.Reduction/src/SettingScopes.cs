/*
 * Defines the setting scopes; System is the only value declared.
 */
namespace Zendeza.Infrastructure.Reduction
{
    public enum SettingScopes
    {
        System
    }
}
