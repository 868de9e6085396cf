using System;

namespace Zendeza.Domain.Support.Attributes
{
    /// <summary>Name under which a class is written by the serializers.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SerializedNameAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
