using System;
using Zendeza.Framework.BqCommunication.DataContract;

namespace Zendeza.Framework.BqCommunication.EventArguments
{
    /// <seealso cref="System.EventArgs" />
    public sealed class ClosedEegEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the visit context associated to closed eeg.
        /// </summary>
        public VisitContexDto VisitContext { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedEegEventArgs"/> class.
        /// </summary>
        /// <param name="visitContext">The visit context.</param>
        public ClosedEegEventArgs(VisitContexDto visitContext)
        {
            VisitContext = visitContext;
        }
    }
}
