using System;

namespace Zendeza.Framework.DataSettings
{
    /// <summary>Where a settings class is kept.</summary>
    public enum SettingType
    {
        File
    }

    /// <summary>Marks a settings class with the kind of store that keeps it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SettingTypeAttribute : Attribute
    {
        public SettingType SettingType { get; set; }
    }
}
