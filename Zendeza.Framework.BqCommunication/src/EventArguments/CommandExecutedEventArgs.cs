using System;

namespace Zendeza.Framework.BqCommunication.EventArguments
{
    /// <summary>
    /// Event Args for OnCommandExecuted Event
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class CommandExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the command that was executed in Receiver application.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public string Command { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExecutedEventArgs"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        public CommandExecutedEventArgs(string command)
        {
            Command = command;
        }
    }
}
