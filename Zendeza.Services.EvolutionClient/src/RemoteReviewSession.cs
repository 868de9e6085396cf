/*
 * Drives a TCP peer with fixed 100-byte packets, each starting with a command byte, the name
 * length and the ASCII name. Begin connects, sends Connect and starts a polling receive thread.
 * Each later command goes through RunCommand, whose AutoResetEvent lets only one of the caller and
 * the receive thread use the stream at a time. Reply validators end the wait on a reply whose
 * first byte is 128 or more, and accept it only when that byte equals 128 plus the request code. A
 * packet below 128 is queued for the receive thread, which raises TraceChanged for ReopenTrace.
 * End sends Close, clears the state and swaps in a fresh TcpClient so Begin can connect again.
 */
using Common.Logging;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Zendeza.Services.EvolutionClient
{
    public class RemoteReviewSession : ISession
    {
        static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Request codes; a reply carries the request code plus Ok. For example, a successful Open
        /// reply starts with 128 + 5 = 133. First bytes below Ok, such as ReopenTrace, mark packets
        /// the peer sends on its own.
        /// </summary>
        enum Commands : byte
        {
            Connect = (byte)50,

            Open = (byte)5,
            Close = (byte)6,

            OpenVideo = (byte)7,
            CloseVideo = (byte)8,

            InsertNote = (byte)54,
            ModifyNote = (byte)55,
            DeleteNote = (byte)56,
            InsertFlag = (byte)57,
            ModifyFlag = (byte)58,
            DeleteFlag = (byte)59,
            InsertEventA = (byte)60,
            ModifyEventA = (byte)61,
            DeleteEventA = (byte)62,
            InsertEventB = (byte)63,
            ModifyEventB = (byte)64,
            DeleteEventB = (byte)65,
            InsertDigitalTrigger = (byte)66,
            DeleteDigitalTrigger = (byte)67,

            Ok = (byte)128,

            ReopenTrace = 0x0F
        }

        /// <summary>
        /// Stays null until Open parses a reply; End sets it back to null, as it does the other
        /// flags below.
        /// </summary>
        public int? ExamID { get; private set; } = null;

        public bool? IsOpen { get; private set; } = null;

        public bool? IsRunning { get; private set; } = null;

        public bool? IsVideoEnabled { get; private set; } = null;

        public bool? IsVisca1Enabled { get; private set; } = null;

        public bool? IsVisca2Enabled { get; private set; } = null;

        public int Port { get; private set; }

        public string Name { get; private set; }

        public string Host { get; private set; }

        public event EventHandler TraceChanged;

        /// <summary>
        /// The field is replaced after a failed Begin and in End, so each connection attempt gets a
        /// new client.
        /// </summary>
        TcpClient socket = new TcpClient();
        NetworkStream stream;
        /// <summary>
        /// FIFO of packets that are not replies, filled by validators on the caller's thread and by
        /// the receive thread and drained by the receive thread; every access is under lock on the
        /// list itself.
        /// </summary>
        List<byte[]> incomingPackets = new List<byte[]>();

        /// <summary>
        /// Starts signaled, so the first WaitOne passes at once. Each WaitOne lets one thread
        /// through and resets the event, so it serves as a lock over reads from the stream.
        /// </summary>
        AutoResetEvent waitHandle = new AutoResetEvent(true);

        /// <summary>
        /// Only stores the settings; no connection is made until Begin.
        /// </summary>
        public RemoteReviewSession(string name, string host, int port)
        {
            log.Trace("Begin");

            Name = name;
            Host = host;
            Port = port;

            socket = new TcpClient();

            log.Trace("End");
        }

        /// <summary>
        /// Returns false if the client is already connected, if the connection fails, or if the
        /// peer does not confirm Connect. On success the receive thread is running.
        /// </summary>
        public bool Begin()
        {
            log.Trace("Begin");

            if (socket.Connected)
            {
                log.Warn("Socket is already connected.");
                log.Trace("End");
                return false;
            }

            socket.Connect(Host, Port);
            if (!socket.Connected)
            {
                log.Error("Socket failed to connect.");
                log.Trace("End");
                return false;
            }

            stream = socket.GetStream();

            // Sent without RunCommand because the receive thread has not started yet, so nothing
            // else is reading the stream.
            if (!stream.SendCommand((byte)Commands.Connect, Name, d =>
            {
                // Returning null keeps SendCommand polling, and true or false ends it. For
                // example, a reply byte of 178 (128 + 50) gives true, 133 gives false, and 15 is
                // queued and the wait goes on.
                if (d[0] < (byte)Commands.Ok)
                {
                    // Cloned because SendCommand reads every packet into one buffer, and the next
                    // read would overwrite the stored packet.
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.Connect;
            }))
            {
                // After a refused or timed-out Connect the client is closed and replaced, so a
                // later Begin starts from a disconnected client.
                stream.Close();
                socket.Close();
                socket = new TcpClient();
                log.Error("Command failed.");
                log.Trace("End");
                return false;
            }

            // End may close the stream while the loop is checking it; the thread then just ends.
            Thread receiveThread = new Thread(() => { try { ReceiveThread(); } catch (ObjectDisposedException) { } });
            log.Trace("Before starting thread.");
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // its loop sees the socket closed.
            receiveThread.Start();
            log.Trace("End");
            return true;
        }

        /// <summary>
        /// Uses GetData rather than SendCommand because the reply bytes carry the exam state parsed
        /// below.
        /// </summary>
        public bool Open()
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var data = RunCommand(() => stream.GetData((byte)Commands.Open, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.Open;
            }));

            // GetData returns an empty array on a refused reply, a timeout, or a stream it cannot
            // write.
            if (data.Length == 0)
            {
                log.Error("Command failed.");
                log.Trace("End");
                return false;
            }

            // The reply echoes the name: byte 1 is its length n, a flags byte sits at 2 + n, and
            // the exam id is five ASCII digits from 4 + n. For example, with n = 4 the flags are
            // at byte 6 and the id at bytes 8 to 12. int.Parse throws if those bytes are not
            // digits.
            ExamID = int.Parse(System.Text.Encoding.ASCII.GetString(data, 2 + data[1] + 2, 5));
            // Each state value comes from one bit of the flags byte: 0x02 open, 0x04 video, 0x20
            // and 0x40 the two Visca values.
            IsOpen = ((data[2 + data[1]] & 0x02) > 0);
            IsVideoEnabled = ((data[2 + data[1]] & 0x04) > 0);
            IsVisca1Enabled = ((data[2 + data[1]] & 0x20) > 0);
            IsVisca2Enabled = ((data[2 + data[1]] & 0x40) > 0);

            log.Trace("End");

            return true;
        }

        public bool OpenVideo()
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // Video commands need Open to have reported video as enabled; null, before Open or
            // after End, is refused too.
            if (IsVideoEnabled == null || IsVideoEnabled == false)
            {
                log.Warn("Video is null or not enabled.");
                log.Trace("End");
                return false;
            }

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendCommand((byte)Commands.OpenVideo, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.OpenVideo;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool CloseVideo()
        {
            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            if (IsVideoEnabled == null || IsVideoEnabled == false)
            {
                log.Warn("Video is null or not enabled.");
                log.Trace("End");
                return false;
            }

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendCommand((byte)Commands.CloseVideo, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.CloseVideo;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        /// <summary>
        /// Returns false without change if not connected. Otherwise the local state is cleared and
        /// the connection closed whether or not the peer confirms Close.
        /// </summary>
        public bool End()
        {
            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // Stays false if RunCommand throws, and the finally block still runs.
            var result = false;
            try
            {
                result = RunCommand(() => stream.SendCommand((byte)Commands.Close, Name, d =>
                {
                    if (d[0] < (byte)Commands.Ok)
                    {
                        lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                        return null;
                    }
                    else return d[0] == (byte)Commands.Ok + (byte)Commands.Close;
                }));
            }
            finally
            {
                // Cleared even when Close fails, so video commands are refused until a new Open.
                ExamID = null;
                IsOpen = null;
                IsVideoEnabled = null;
                IsVisca1Enabled = null;
                IsVisca2Enabled = null;

                // closed while the receive thread is not reading
                RunCommand(() => { stream.Close(); socket.Close(); socket = new TcpClient(); return true; });
            }

            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        /// <summary>
        /// The sample goes in the first parameter, the second is 0, and the note text is cut to fit
        /// the packet by SendData.
        /// </summary>
        public bool InsertNote(uint sample, string note)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.InsertNote, sample, 0u, note, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.InsertNote;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool ModifyNote (uint oldSample, uint newSample, string note)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.ModifyNote, oldSample, newSample, note, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.ModifyNote;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool DeleteNote(uint sample)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // Only the sample identifies the note, so the text field is left empty.
            var result = RunCommand(() => stream.SendData((byte)Commands.DeleteNote, sample, 0u, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.DeleteNote;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool InsertFlag(uint sample)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.InsertFlag, sample, 0u, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.InsertFlag;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool ModifyFlag(uint oldSample, uint newSample, bool left)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // The side is sent as the text "0" for left and "1" otherwise, after the old and new
            // sample.
            var result = RunCommand(() => stream.SendData((byte)Commands.ModifyFlag, oldSample, newSample, (left ? "0" : "1"), Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.ModifyFlag;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool DeleteFlag(uint sample, bool pair)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // The parameter order differs from InsertFlag: the pair flag (1 or 0) goes first and
            // the sample second.
            var result = RunCommand(() => stream.SendData((byte)Commands.DeleteFlag, (uint)(pair ? 1 : 0), sample, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.DeleteFlag;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool InsertEventA(uint sample)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.InsertEventA, sample, 0u, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.InsertEventA;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool ModifyEventA(uint oldSample, uint newSample, bool left)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.ModifyEventA, oldSample, newSample, (left ? "0" : "1"), Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.ModifyEventA;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool DeleteEventA(uint sample, bool pair)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // Same layout as DeleteFlag: pair flag first, sample second.
            var result = RunCommand(() => stream.SendData((byte)Commands.DeleteEventA, (uint)(pair ? 1 : 0), sample, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.DeleteEventA;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool InsertEventB(uint sample)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.InsertEventB, sample, 0u, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.InsertEventB;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool ModifyEventB(uint oldSample, uint newSample, bool left)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.ModifyEventB, oldSample, newSample, (left ? "0" : "1"), Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.ModifyEventB;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool DeleteEventB(uint sample, bool pair)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            // Same layout as DeleteFlag: pair flag first, sample second.
            var result = RunCommand(() => stream.SendData((byte)Commands.DeleteEventB, (uint)(pair ? 1 : 0), sample, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.DeleteEventB;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        /// <summary>
        /// The value travels as ASCII text after the sample; SendData cuts a long value to fit the
        /// packet.
        /// </summary>
        public bool InsertDigitalTrigger(uint sample, string value)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.InsertDigitalTrigger, sample, 0u, value, Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.InsertDigitalTrigger;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        public bool DeleteDigitalTrigger(uint sample)
        {
            log.Trace("Begin");

            if (!socket.Connected)
            {
                log.Warn("Socket is not connected.");
                log.Trace("End");
                return false;
            }

            var result = RunCommand(() => stream.SendData((byte)Commands.DeleteDigitalTrigger, sample, 0u, "", Name, d =>
            {
                if (d[0] < (byte)Commands.Ok)
                {
                    lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
                    return null;
                }
                else return d[0] == (byte)Commands.Ok + (byte)Commands.DeleteDigitalTrigger;
            }));
            if (!result)
                log.Error("Command failed.");

            log.Trace("End");

            return result;
        }

        /// <summary>
        /// Runs one command while holding waitHandle, so the receive thread cannot read the reply
        /// meant for the command. The handle is released in finally, so an exception does not leave
        /// it reset and block every later command and the receive loop.
        /// </summary>
        T RunCommand<T>(Func<T> command)
        {
            waitHandle.WaitOne();
            try
            {
                return command();
            }
            finally
            {
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Polls every 250 ms until the socket disconnects or the stream stops being readable. On
        /// each pass it either takes one waiting packet from the socket or, when none is waiting,
        /// handles one queued packet.
        /// </summary>
        void ReceiveThread()
        {
            log.Trace("Begin");

            while (socket.Connected && stream != null && stream.CanRead)
            {
                if (stream.DataAvailable)
                {
                    // This may block until a running command finishes; that command may already
                    // have read the data, so availability is checked again below.
                    waitHandle.WaitOne();
                    // A packet is read only once a full 100 bytes are buffered. For example, with
                    // 60 bytes available nothing is read, the handle is released, and the check
                    // repeats 250 ms later.
                    if (socket.Connected && socket.Available >= 100)
                    {
                        var incoming = new byte[100];
                        stream.Read(incoming, 0, 100);
                        lock (incomingPackets) incomingPackets.Add(incoming);
                    }
                    waitHandle.Set();
                }
                else
                {
                    // Queued packets are taken only when the socket has nothing waiting, oldest
                    // first and one per pass.
                    byte[] packet = null;
                    lock (incomingPackets)
                    {
                        if (incomingPackets.Count > 0)
                        {
                            packet = incomingPackets[0];
                            incomingPackets.RemoveAt(0);
                        }
                    }
                    // With no packet the switch gets null and falls to default; every code except
                    // ReopenTrace is dropped.
                    switch (packet?[0])
                    {
                        case (byte)Commands.ReopenTrace:
                            log.Info("Received trace changed");
                            // Raised on the receive thread, so a slow handler delays further
                            // polling.
                            TraceChanged?.Invoke(this, new EventArgs());
                            break;
                        default:
                            break;
                    }
                }

                Thread.Sleep(250);
            }

            log.Trace("End");
        }
    }

    /// <summary>
    /// Builds and sends the 100-byte packets on a NetworkStream, then polls the stream for a reply
    /// that a DataValidator accepts or rejects.
    /// </summary>
    public static class TcpClientExtensions
    {
        static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// Timeout is in seconds and SleepTime in milliseconds between polls, so a silent peer
        /// costs about 10 seconds of 2 ms polls. Packets are PacketSize bytes in both directions.
        /// </summary>
        static int PacketSize = 100;
        static int SleepTime = 2;
        static int Timeout = 10;

        /// <summary>
        /// Sends a command to the RemoteReview software and optionally waits for a response
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="command">Command to send</param>
        /// <param name="name">Name of the ExportSource CMS</param>
        /// <param name="validator">Optional validator. If the validator is null the method will exit without waiting for a response</param>
        /// <returns></returns>
        public static bool SendCommand(this NetworkStream stream, byte command, string name = "", DataValidator validator = null)
        {
            log.Trace("Begin");

            if (!stream.CanWrite)
            {
                log.Warn ("Cannot write to stream.");
                log.Trace("End");
                return false;
            }

            if (name == null)
            {
                log.Warn("name cannot be null.");
                log.Trace("End");
                return false;
            }


            // Layout: command, name length, then the ASCII name, with the rest zero. For example,
            // "CMS1" gives command, 4, 'C','M','S','1', then 94 zeros. ASCII encoding gives one
            // byte per character, so name.Length matches the bytes written; a name longer than 98
            // does not fit and CopyTo throws.
            var data = new byte[PacketSize];
            data[0] = command;
            data[1] = (byte)name.Length;
            System.Text.ASCIIEncoding.ASCII.GetBytes(name).CopyTo(data, 2);

            log.Debug(@"Sending " + BitConverter.ToString(data));

            stream.Write(data, 0, PacketSize);

            if (validator != null)
            {
                // The deadline uses wall-clock time, so a clock change during the wait moves it.
                DateTime timeToWait = DateTime.Now + TimeSpan.FromSeconds(Timeout);
                while (timeToWait > DateTime.Now)
                {
                    if (stream.DataAvailable)
                    {
                        // The reply overwrites the request in the same buffer, and the validator
                        // receives that shared buffer.
                        stream.Read(data, 0, PacketSize);

                        log.Debug(@"Received " + BitConverter.ToString(data));

                        var isValid = validator(data);
                        // A null result means the packet was not the reply, so polling goes on
                        // until the deadline.
                        if (isValid.HasValue)
                            return isValid.Value;
                    }
                    Thread.Sleep(SleepTime);
                }

                log.Warn("Failed to receive a response in the allotted time.");
                log.Trace("End");

                return false;
            }

            log.Trace("End");

            return true;
        }

        /// <summary>
        /// Sends a command to the RemoteReview software and optionally waits for a response
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="command">Command to send</param>
        /// <param name="name">Name of the ExportSource CMS</param>
        /// <param name="validator">Optional validator. If the validator is null the method will exit without waiting for a response</param>
        /// <returns></returns>
        public static byte[] GetData(this NetworkStream stream, byte command, string name = "", DataValidator validator = null)
        {
            log.Trace("Begin");

            if (!stream.CanWrite)
            {
                log.Warn("Cannot write to stream.");
                log.Trace("End");
                return new byte[0];
            }

            if (name == null)
            {
                log.Warn("name cannot be null.");
                log.Trace("End");
                return new byte[0];
            }


            var data = new byte[PacketSize];
            data[0] = command;
            data[1] = (byte)name.Length;
            System.Text.ASCIIEncoding.ASCII.GetBytes(name).CopyTo(data, 2);

            log.Debug(@"Sending " + BitConverter.ToString(data));

            stream.Write(data, 0, PacketSize);

            DateTime timeToWait = DateTime.Now + TimeSpan.FromSeconds(Timeout);
            while (timeToWait > DateTime.Now)
            {
                if (stream.DataAvailable)
                {
                    stream.Read(data, 0, PacketSize);

                    log.Debug(@"Received " + BitConverter.ToString(data));

                    if (validator == null)
                    {
                        log.Trace("End");
                        return data;
                    }

                    var isValid = validator(data);
                    if (isValid.HasValue)
                    {
                        log.Trace("End");
                        // Returns the buffer itself, so callers read the reply bytes directly.
                        return isValid.Value ? data : new byte[0];
                    }
                }
                Thread.Sleep(SleepTime);
            }

            log.Warn("Failed to receive a response in the allotted time.");
            log.Trace("End");

            return new byte[0];
        }

        /// <summary>
        /// Send a command with additional data
        /// </summary>
        /// <param name="command"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="name"></param>
        /// <param name="validator"></param>
        public static bool SendData(this NetworkStream stream, byte command, uint param1, uint param2, string paramString, string name = "", DataValidator validator = null)
        {
            // Layout after the name: param1 at 2 + n, param2 at 6 + n, each as four bytes in the
            // machine's byte order from BitConverter, then ASCII text from 10 + n. For example,
            // with a 4-character name the text starts at byte 14 and keeps at most 86 bytes.
            log.Trace("Begin");

            if (!stream.CanWrite)
            {
                log.Warn("Cannot write to stream.");
                log.Trace("End");
                return false;
            }

            if (name == null)
            {
                log.Warn("name cannot be null.");
                log.Trace("End");
                return false;
            }

            var data = new byte[PacketSize];
            data[0] = command;
            data[1] = (byte)name.Length;
            System.Text.ASCIIEncoding.ASCII.GetBytes(name).CopyTo(data, 2);
            BitConverter.GetBytes(param1).CopyTo(data, 2 + name.Length);
            BitConverter.GetBytes(param2).CopyTo(data, 6 + name.Length);
            // a longer text is cut to what the packet holds after the name and the two parameters
            var text = System.Text.ASCIIEncoding.ASCII.GetBytes(paramString);
            Array.Copy(text, 0, data, 10 + name.Length, Math.Min(text.Length, PacketSize - 10 - name.Length));

            log.Debug(@"Sending " + BitConverter.ToString(data));

            stream.Write(data, 0, PacketSize);

            if (validator != null)
            {
                DateTime timeToWait = DateTime.Now + TimeSpan.FromSeconds(Timeout);
                while (timeToWait > DateTime.Now)
                {
                    if (stream.DataAvailable)
                    {
                        // Here the reply is not logged, unlike in SendCommand and GetData.
                        stream.Read(data, 0, PacketSize);
                        var isValid = validator(data);
                        if (isValid.HasValue)
                        {
                            log.Trace("End");
                            return isValid.Value;
                        }
                    }
                    Thread.Sleep(SleepTime);
                }

                log.Warn("Failed to receive a response in the allotted time.");
                log.Trace("End");

                return false;
            }

            log.Trace("End");

            return true;
        }
    }

    /// <summary>
    /// Judges one received packet: null means not the awaited reply, so keep waiting; true or false
    /// ends the wait with that result.
    /// </summary>
    public delegate bool? DataValidator(byte[] data);
}
