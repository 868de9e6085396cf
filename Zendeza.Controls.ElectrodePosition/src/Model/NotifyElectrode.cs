/*
 * Wraps an Electrode entity for the position editor. Its map fields are read and written directly
 * on the entity, and PropertyChanged is raised for each real change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.ElectrodePosition.Model
{
    /// <summary>An electrode of the position editor: forwards its map fields to the entity and tells of each change.</summary>
    public class NotifyElectrode : INotifyPropertyChanged
    {
        public NotifyElectrode(Electrode electrode)
        {
            Value = electrode;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Electrode Value { get; }

        /// <summary>True once any map field has been edited.</summary>
        public bool HasChanged { get; private set; }

        public string NotInvertingInputLabel => Value.NotInvertingInputLabel;

        public bool IsInMap
        {
            get => Value.IsInMap;
            // Each setter compares before writing, so assigning the current value neither marks
            // HasChanged nor raises PropertyChanged.
            set { if (Value.IsInMap != value) { Value.IsInMap = value; Changed(); } }
        }

        public double MapLatitude
        {
            get => Value.MapLatitude;
            set { if (Value.MapLatitude != value) { Value.MapLatitude = value; Changed(); } }
        }

        public double MapLongitude
        {
            get => Value.MapLongitude;
            set { if (Value.MapLongitude != value) { Value.MapLongitude = value; Changed(); } }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, such as MapLatitude, so one
        /// helper serves all three setters; HasChanged is never reset.
        /// </summary>
        private void Changed([CallerMemberName] string propertyName = null)
        {
            HasChanged = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
