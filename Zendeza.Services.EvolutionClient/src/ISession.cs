/*
 * Declares the contract for a named session with a host and port: connect, open, switch video on
 * or off, and end, plus nullable state and a trace-change event.
 */
using Common.Logging;
using System;
using System.Net.Sockets;

namespace Zendeza.Services.EvolutionClient
{
    public interface ISession
    {
        /// <summary>
        /// These nullable values stay null until state has been read from the peer;
        /// RemoteReviewSession sets them in Open and clears them in End.
        /// </summary>
        int? ExamID { get; }
        bool? IsOpen { get; }
        bool? IsVideoEnabled { get; }
        bool? IsVisca1Enabled { get; }
        bool? IsVisca2Enabled { get; }
        int Port { get; }
        string Name { get; }
        string Host { get; }

        bool Begin();
        bool Open();
        bool OpenVideo();
        bool CloseVideo();
        bool End();

        event EventHandler TraceChanged;
    }
}
