using System;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Represents a custom progress reporter, with state.
    /// This proarameterized type does not create a SynchronizationContext instance upon construction.
    /// </summary>
    /// <typeparam name="T">The type of the progress report value</typeparam>
    /// <typeparam name="O">The type of the progress state</typeparam>
    public class ProgressWithState<T, O> : IProgress<T>
    {
        private readonly O State;
        /// <summary>
        /// Optional handler to be called before the event
        /// </summary>
        private readonly Action<T, O> Handler;
        /// <summary>
        /// Raised when the progress is updated
        /// </summary>
        public event ProgressChangedEventHandler<T, O> ProgressChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="state">The state of the progress</param>
        public ProgressWithState(O state)
        {
            State = state;
        }
        /// <summary>
        /// Constructor with a handler called on each report
        /// </summary>
        /// <param name="state">The state of the progress</param>
        /// <param name="handler">The handler called on each report</param>
        public ProgressWithState(O state, Action<T, O> handler)
        {
            State = state;
            Handler = handler;
        }

        /// <summary>
        /// Reports a new progress result
        /// </summary>
        /// <param name="value">Progress increment</param>
        public void Report(T value)
        {
            if(Handler != null)
                Handler(value, State);
            if (ProgressChanged != null)
                ProgressChanged(this, value, State);
        }
    }
    /// <summary>
    /// Generic progress handler delegate
    /// </summary>
    /// <typeparam name="T">Progress data type</typeparam>
    /// <typeparam name="O">Progress state type</typeparam>
    /// <param name="sender"></param>
    /// <param name="progress"></param>
    /// <param name="state"></param>
    public delegate void ProgressChangedEventHandler<T, O>(object sender, T progress, O state);
}
