using System;

namespace Zendeza.Lanrelor.Common
{
    /// <summary>
    /// Argomenti relativi all'evento "Interval Event"
    /// </summary>
    public class IntervalEventArgs : EventArgs
    {
        private readonly DateTime start;
        private readonly TimeSpan duration;
        private readonly bool added;

        /// <summary>
        /// L'evento è stato aggiunto?
        /// </summary>
        public bool WasAdded { get { return this.added; } }

        /// <summary>
        /// Istante di inzio
        /// </summary>
        public DateTime Start { get { return this.start; } }

        /// <summary>
        /// Durata dell'evento
        /// </summary>
        public TimeSpan Duration { get { return this.duration; } }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="added">Evento aggiunto?</param>
        /// <param name="start">Istante di inizio</param>
        /// <param name="duration">Durata evento</param>
        public IntervalEventArgs(bool added, DateTime start, TimeSpan duration)
        {
            this.added = added;
            this.start = start;
            this.duration = duration;
        }
    }
}
