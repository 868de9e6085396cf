using System;

namespace Zendeza.Lanrelor.Common
{
    /// <summary>
    /// Argomenti relativi all'evento "Instant Event"
    /// </summary>
    public class InstantEventArgs : EventArgs
    {
        private readonly DateTime start;
        private readonly bool added;
        private readonly string text;

        /// <summary>
        /// L'evento è stato aggiunto?
        /// </summary>
        public bool WasAdded { get { return this.added; } }

        /// <summary>
        /// Istante di inizio
        /// </summary>
        public DateTime Start { get { return this.start; } }

        /// <summary>
        /// Messaggio associato all'evento
        /// </summary>
        public string Text { get { return this.text; } }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="added">Evento aggiunto?</param>
        /// <param name="start">Istante di inizio</param>
        /// <param name="text">Messaggio associato all'evento</param>
        public InstantEventArgs(bool added, DateTime start, string text)
        {
            this.added = added;
            this.start = start;
            this.text = text;
        }
    }
}
