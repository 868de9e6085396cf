/*
 * Keeps one TCP connection to a host for a named session, sends one-byte commands and records the
 * state flags the host reports back. Begin connects, does a handshake, and then starts a
 * background loop. Open, OpenVideo, CloseVideo and End each run their exchange through RunCommand,
 * so they and the loop's socket reads take turns on one shared wait handle. Packets below 0x80
 * that arrive during a command are queued in incomingPackets, and the loop drains that queue to
 * raise TraceChanged. End clears every state flag and puts in a new TcpClient so that Begin can
 * run again.
 */
using Common.Logging;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Zendeza.Services.EvolutionClient
{
  public class RealTimeNetworkingSession : ISession
  {
    private static readonly ILog log = LogManager.GetLogger("filelogger");
    /// <summary>
    /// These are one-byte codes sent as the command. A reply counts as success when its first byte
    /// equals Ok plus the command's code, so Open (0x01) expects 0x81 and Close (0x02) expects
    /// 0x82.
    /// </summary>
    private enum Commands : byte
    {
      Connect = 0x31,
      Open = 0x01,
      Close = 0x02,
      OpenVideo = 0x03,
      CloseVideo = 0x04,
      Ok = 0x80,
      ReopenTrace = 0x0F
    };
    private TcpClient socket = new TcpClient();
    private NetworkStream stream;
    /// <summary>
    /// Filled by the command callbacks and by the loop's own reads, and drained by the loop. Every
    /// access in this class locks on the list itself.
    /// </summary>
    private List<byte[]> incomingPackets = new List<byte[]>();
    /// <summary>
    /// Starts signalled and is held by one side at a time: by RunCommand around each command
    /// exchange and by the loop around each read. While a command waits for its reply, the loop
    /// cannot read from the stream.
    /// </summary>
    private AutoResetEvent waitHandle = new AutoResetEvent(true);

    public event EventHandler TraceChanged;
    /// <summary>
    /// The nullable state properties stay null until Open parses a reply, and End sets them back to
    /// null.
    /// </summary>
    public int? ExamID { get; private set; }
    public bool? IsOpen { get; private set; }
    public bool? IsRunning { get; private set; }
    public bool? IsVideoEnabled { get; private set; }
    public bool? IsVisca1Enabled { get; private set; }
    public bool? IsVisca2Enabled { get; private set; }
    public int Port { get; private set; }
    public string Name { get; private set; }
    public string Host { get; private set; }
    public bool? IsSaving { get; private set; }

    public RealTimeNetworkingSession(string name, string host, int port)
    {
      Name = name;
      Host = host;
      Port = port;
      socket = new TcpClient();
    }

    /// <summary>
    /// Returns false if the socket is already connected or if the Connect handshake is refused. The
    /// receive loop starts only after a successful handshake.
    /// </summary>
    public bool Begin()
    {
      log.Trace("Begin");
      if (socket.Connected)
      {
        log.Warn($"Socket is already connected.");
        log.Trace("End");
        return false;
      }
      socket.Connect(Host, Port);
      if (!socket.Connected)
      {
        log.Error($"Socket failed to connect.");
        log.Trace("End");
        return false;
      }
      stream = socket.GetStream();
      // The callback queues a copy of any packet whose first byte is below 0x80 and returns null.
      // Any other packet is accepted only if it equals 0x80 + 0x31 = 0xB1.
      if (!stream.SendCommand((byte)Commands.Connect, Name, (d) =>
      {
        if (d[0] < 0x80)
        {
          lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
          return null;
        }
        return d[0] == ((int)Commands.Ok + 0x31);
      }))
      {
        stream.Close();
        socket.Close();
        // A closed TcpClient cannot connect again, so a new one is made for the next Begin.
        socket = new TcpClient();
        log.Error($"Command failed.");
        log.Trace("End");
        return false;
      }
      // End may close the stream while the loop is checking it; the thread then just ends.
      Thread networkingThread = new Thread(() => { try { ReceiveThread(); } catch (ObjectDisposedException) { } });
      log.Trace("Before starting thread.");
      networkingThread.Start();
      log.Trace("End");
      return true;
    }

    public bool Open()
    {
      log.Trace("Begin");
      if (!socket.Connected)
      {
        log.Warn($"Socket is not connected.");
        log.Trace("End");
        return false;
      }
      byte[] data = RunCommand(() => stream.GetData((byte)Commands.Open, Name, (d) =>
      {
        if (d[0] < 0x80)
        {
          lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
          return null;
        }
        return d[0] == ((int)Commands.Ok + (int)Commands.Open);
      }));
      // GetData's reply bytes are used as they come, and an empty array counts as failure.
      if (data.Length == 0)
      {
        log.Error($"Command failed.");
        log.Trace("End");
        return false;
      }
      // The reply layout works like this: data[1] counts the bytes after index 2 that are skipped,
      // the flag byte sits at 2 + data[1], and ExamID is five ASCII characters starting two bytes
      // after the flag byte. With data[1] = 4, the flags are at index 6 and the digits at 8 to 12.
      // Int32.Parse throws if those characters are not digits.
      ExamID = Int32.Parse(Encoding.ASCII.GetString(data, 2 + data[1] + 2, 5));
      // Bits 1 to 6 of the flag byte feed the six flags, and bit 0 is not read. For example, 0x0A
      // (bits 1 and 3) gives IsOpen and IsRunning true and the rest false.
      IsOpen    = ((data[2 + data[1]] & (1 << 1)) > 0);
      IsVideoEnabled = ((data[2 + data[1]] & (1 << 2)) > 0);
      IsRunning = ((data[2 + data[1]] & (1 << 3)) > 0);
      IsSaving  = ((data[2 + data[1]] & (1 << 4)) > 0);
      IsVisca1Enabled = ((data[2 + data[1]] & (1 << 5)) > 0);
      IsVisca2Enabled = ((data[2 + data[1]] & (1 << 6)) > 0);
      log.Trace("End");
      return true;
    }

    /// <summary>
    /// A null IsVideoEnabled means Open never succeeded, so the call is refused. Open then runs
    /// again to refresh the flags, and the command is sent only if video is enabled. Success is a
    /// 0x83 reply.
    /// </summary>
    public bool OpenVideo()
    {
      log.Trace("Begin");
      if (IsVideoEnabled == null)
      {
        log.Warn($"Video is null.");
        log.Trace("End");
        return false;
      }
      if (!Open())
      {
        log.Error($"Failed to open.");
        log.Trace("End");
        return false;
      }
      if (IsVideoEnabled == null || IsVideoEnabled == false)
      {
        log.Warn($"Video is null or not enabled.");
        log.Trace("End");
        return false;
      }
      bool ok = RunCommand(() => stream.SendCommand((byte)Commands.OpenVideo, Name, (d) =>
      {
        if (d[0] < 0x80)
        {
          lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
          return null;
        }
        return d[0] == ((int)Commands.Ok + (int)Commands.OpenVideo);
      }));
      if (!ok)
        log.Error($"Command failed.");

      log.Trace("End");
      return ok;
    }

    /// <summary>
    /// Follows the same checks as OpenVideo, but sends CloseVideo and expects 0x84.
    /// </summary>
    public bool CloseVideo()
    {
      log.Trace("Begin");
      if (IsVideoEnabled == null)
      {
        log.Warn($"Video is null.");
        log.Trace("End");
        return false;
      }
      if (!Open())
      {
        log.Error($"Failed to open.");
        log.Trace("End");
        return false;
      }
      if (IsVideoEnabled == null || IsVideoEnabled == false)
      {
        log.Warn($"Video is null or not enabled.");
        log.Trace("End");
        return false;
      }
      bool ok = RunCommand(() => stream.SendCommand((byte)Commands.CloseVideo, Name, (d) =>
      {
        if (d[0] < 0x80)
        {
          lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
          return null;
        }
        return d[0] == ((int)Commands.Ok + (int)Commands.CloseVideo);
      }));
      if (!ok)
        log.Error($"Command failed.");

      log.Trace("End");
      return ok;
    }

    /// <summary>
    /// The finally block runs even if the Close exchange throws. It clears all seven state
    /// properties and tears down the connection while holding waitHandle, so the loop is never in
    /// the middle of a read.
    /// </summary>
    public bool End()
    {
      if (!socket.Connected)
      {
        log.Warn($"Socket is not connected.");
        log.Trace("End");
        return false;
      }
      var ok = false;
      try
      {
        ok = RunCommand(() => stream.SendCommand((byte)Commands.Close, Name, (d) =>
        {
          if (d[0] < 0x80)
          {
            lock (incomingPackets) incomingPackets.Add((byte[])d.Clone());
            return null;
          }
          return d[0] == ((int)Commands.Ok + (int)Commands.Close);
        }));
      }
      finally
      {
        ExamID = null;
        IsOpen = null;
        IsVideoEnabled = null;
        IsVisca1Enabled = null;
        IsVisca2Enabled = null;
        IsRunning = null;
        IsSaving = null;
        // closed while the receive thread is not reading
        RunCommand(() => { stream.Close(); socket.Close(); socket = new TcpClient(); return true; });
      }
      if (!ok)
        log.Error($"Command failed.");

      log.Trace("End");
      return ok;
    }

    /// <summary>
    /// Releasing the handle in finally means an exception thrown by command still leaves the loop
    /// and later commands able to proceed.
    /// </summary>
    private T RunCommand<T>(Func<T> command)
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
    /// Polls every 250 ms until the socket disconnects or the stream stops being readable. When
    /// data is waiting, it reads one 100-byte packet, but only once 100 bytes are buffered.
    /// Otherwise it takes the oldest queued packet. Because queued packets are handled only in
    /// passes with no pending stream data, steady traffic delays TraceChanged.
    /// </summary>
    private void ReceiveThread()
    {
      while (socket.Connected && stream != null && stream.CanRead)
      {
        if (stream.DataAvailable)
        {
          waitHandle.WaitOne();
          // Connected is checked again after the wait, because End may have replaced the socket
          // with an unconnected TcpClient in the meantime.
          if (socket.Connected && socket.Available >= 100)
          {
            byte[] data = new byte[100];
            stream.Read(data, 0, 100);
            lock (incomingPackets) incomingPackets.Add(data);
          }
          waitHandle.Set();
        }
        else
        {
          byte[] packet = null;
          lock (incomingPackets)
          {
            if (incomingPackets.Count > 0)
            {
              packet = incomingPackets[0];
              incomingPackets.RemoveAt(0);
            }
          }
          // A null packet gives a null switch value, which matches no case, and packets with any
          // other first byte are dropped.
          switch (packet?[0])
          {
            case (byte)Commands.ReopenTrace:
              {
                log.Info("Received trace changed");
                TraceChanged?.Invoke(this, new EventArgs());
                break;
              }
            default:
              break;
          }
        }
        Thread.Sleep(250);
      }
    }
  }
}
