using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DevExpress.Mvvm;
using Zendeza.EegReviewX.Services.Session;

namespace Zendeza.Controls.Core.ViewModel
{
    /// <summary>
    /// One review session of the recording (who looked at which page), drawn as a band over the traces.
    /// </summary>
    public class SessionFileViewModel : ViewModelBase
    {
        public SessionFileViewModel(int windowId, SessionFile model)
        {
            Model = model;
        }

        public SessionFile Model
        {
            get => GetProperty(() => Model);
            set => SetProperty(() => Model, value);
        }

        public Color Color => Model?.Content?.UserColor ?? Colors.Gray;
        public DateTime PagePosition => Model?.Content?.PagePosition ?? DateTime.MinValue;
        public TimeSpan PageLength => Model?.Content?.PageLength ?? TimeSpan.Zero;

        /// <summary>
        /// The user's name; the host name is added when another session in the collection has the same name.
        /// </summary>
        public string GetLabel(IEnumerable<SessionFileViewModel> sessions)
        {
            string name = UserName;
            if (sessions != null && sessions.Any(s => !ReferenceEquals(s, this) && s.UserName == name))
                name += " (" + Model?.Hostname + ")";
            return name;
        }

        private string UserName
        {
            get
            {
                var content = Model?.Content;
                string name = content == null ? null : (content.FirstName + " " + content.LastName).Trim();
                return string.IsNullOrEmpty(name) ? Model?.Username : name;
            }
        }
    }
}
