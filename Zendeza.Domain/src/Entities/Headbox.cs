using System;

namespace Zendeza.Domain.Entities
{
    /// <summary>The acquisition device an EEG file was recorded with.</summary>
    public class Headbox
    {
        public Guid Id { get; set; }
        public int LegacyId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public override string ToString() => Name;
    }
}
