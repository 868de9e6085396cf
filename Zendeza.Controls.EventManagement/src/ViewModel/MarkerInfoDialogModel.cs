/*
 * Turns one EventMarker into fixed, display-ready values for a marker detail dialog. The
 * constructor does all the work once: it takes the type description and reference type from the
 * marker's definition, formats begin, end and the created and updated stamps as strings, and
 * computes the duration. The getters only return those fields, so later changes to the marker are
 * not shown. A null marker yields a localized undefined type text, with every other value left
 * null or at its default. The window properties ask for a fixed-size dialog sized by its content.
 */
namespace Zendeza.Controls.EventManagement.ViewModel
{
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Windows;

    using DevExpress.Mvvm;

    using Zendeza.Controls.Core.ViewModelContracts;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Types;
    using Zendeza.Framework.Utility;

    /// <summary>Provides marker detail data.</summary>
    public sealed class MarkerInfoDialogModel : ViewModelBase, IDialogOption
    {
        /// <summary>Resource manager.</summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>Event marker type.</summary>
        private readonly string eventType;

        /// <summary>Event marker reference type.</summary>
        private readonly EventMarkerReferenceType referenceType;

        /// <summary>Event marker text.</summary>
        private readonly string text;

        /// <summary>When does event begin.</summary>
        private readonly string begin;

        /// <summary>When does event end.</summary>
        private readonly string end;

        /// <summary>What's event duration.</summary>
        private readonly TimeSpan duration;

        /// <summary>When was event created.</summary>
        private readonly string created;

        /// <summary>When was event updated.</summary>
        private readonly string updated;

        /// <summary>Initializes a new instance of the MarkerInfoDialogModel class.</summary>
        /// <param name="marker">Marker inquired.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Null")]
        public MarkerInfoDialogModel(EventMarker marker)
        {
            // The localized joining word is read before the null check and used in both stamps to
            // build text shaped like local time, then the word, then the user name in quotes.
            string by = this.resMgr.GetString("WindowMarkerInfoStrBy");
            if (marker != null)
            {
                // A non-null marker must carry an EventDefinition with a UserSetting, because both
                // are read here without checks.
                this.eventType = marker.EventDefinition.UserSetting.Description;
                this.referenceType = marker.EventDefinition.ReferenceType;
                // When the definition says the text comes from its description, the marker's own
                // text is replaced by an empty string; for any other text type it is shown as
                // stored.
                this.text = marker.EventDefinition.TextType == EventMarkerTextType.FromDefinitionDescription ? string.Empty : marker.Text;
                // Begin and End are formatted as stored with the current culture, without the
                // ToLocalTime conversion applied to the created and updated stamps.
                this.begin = marker.Begin.ToString();
                this.end = marker.End.ToString();
                // For example, a marker from 10.0 s to 12.5 s into the recording gives 2.5 s; a
                // zero-duration marker gives TimeSpan.Zero, and End before Begin would give a
                // negative span.
                this.duration = marker.End - marker.Begin;
                // A default DateTime (DateTime.MinValue) counts as never set and gives null;
                // otherwise the date is converted to local time, and the author suffix is added
                // only when CreatedBy is not null or empty.
                this.created = marker.CreatedDate == new DateTime() ? null :
                    marker.CreatedDate.ToLocalTime().ToString() + (string.IsNullOrEmpty(marker.CreatedBy) ? string.Empty : " " + by + " \"" + marker.CreatedBy + "\"");
                // Same rule as Created: an unset date gives null, and the author is appended only
                // when UpdatedBy has text.
                this.updated = marker.UpdatedDate == new DateTime() ? null :
                    marker.UpdatedDate.ToLocalTime().ToString() + (string.IsNullOrEmpty(marker.UpdatedBy) ? string.Empty : " " + by + " \"" + marker.UpdatedBy + "\"");
            }
            else
            {
                // Only the type text is set here, so Text, Begin, End, Created and Updated stay
                // null, Duration stays zero and ReferenceType keeps the enum's default value.
                this.eventType = this.resMgr.GetString("WindowMarkerInfoStrUndefined");
            }
        }

        /// <summary>Gets window state.</summary>
        public WindowState WindowState
        {
            get
            {
                return WindowState.Normal;
            }
        }

        /// <summary>Gets window resize mode.</summary>
        public ResizeMode ResizeMode
        {
            get
            {
                return ResizeMode.NoResize;
            }
        }

        /// <summary>Gets window style.</summary>
        public WindowStyle WindowStyle
        {
            get
            {
                return WindowStyle.SingleBorderWindow;
            }
        }

        /// <summary>Gets window size to content behavior.</summary>
        public SizeToContent SizeToContent
        {
            get
            {
                // Sizing to width and height lets the content decide the window size, which is why
                // Width and Height below return 0; NoResize keeps the user from changing it.
                return SizeToContent.WidthAndHeight;
            }
        }

        /// <summary>Gets dialog width.</summary>
        public double Width
        {
            get
            {
                return 0;
            }
        }

        /// <summary>Gets dialog height.</summary>
        public double Height
        {
            get
            {
                return 0;
            }
        }

        /// <summary>Gets event marker type.</summary>
        public string EventType
        {
            get
            {
                return this.eventType;
            }
        }

        /// <summary>Gets reference type.</summary>
        public EventMarkerReferenceType ReferenceType
        {
            get
            {
                return this.referenceType;
            }
        }

        /// <summary>Gets event marker text.</summary>
        public string Text
        {
            get
            {
                return this.text;
            }
        }

        /// <summary>Gets when does event begin.</summary>
        public string Begin
        {
            get
            {
                return this.begin;
            }
        }

        /// <summary>Gets when does event end.</summary>
        public string End
        {
            get
            {
                return this.end;
            }
        }

        /// <summary>Gets what's event duration.</summary>
        public TimeSpan Duration
        {
            get
            {
                // Returned as a TimeSpan rather than text, so its display format is left to the
                // binding; it is zero when no marker was given.
                return this.duration;
            }
        }

        /// <summary>Gets when was event created.</summary>
        public string Created
        {
            get
            {
                // Null either when no marker was given or when the marker's created date was never
                // set.
                return this.created;
            }
        }

        /// <summary>Gets when was event updated.</summary>
        public string Updated
        {
            get
            {
                return this.updated;
            }
        }
    }
}
