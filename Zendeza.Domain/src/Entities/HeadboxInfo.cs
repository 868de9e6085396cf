/*
 * Catalogue record of an acquisition device: flags for its kind and use (headbox, holter, EEG,
 * dismissed), its channel limits and physical marker count, and its release and dismissal dates.
 * ToString returns the name for display.
 */
using System;

namespace Zendeza.Domain.Entities
{
    /// <summary>Catalogue data of an acquisition device (headbox or holter).</summary>
    public class HeadboxInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool UsedForEeg { get; set; }
        public bool IsDismissed { get; set; }
        public bool IsHeadbox { get; set; }
        public bool IsHolter { get; set; }
        public int TotalChannels { get; set; }
        public int MaxMonopolarChannels { get; set; }
        public int MaxBipolarChannels { get; set; }
        public int PhysicalMarkers { get; set; }
        public DateTime ReleaseDate { get; set; }
        public DateTime DismissDate { get; set; }

        public override string ToString() => Name;
    }
}
