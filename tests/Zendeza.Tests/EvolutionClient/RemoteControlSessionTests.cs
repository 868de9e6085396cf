/*
 * Tests RemoteControlSession against a fake station on a background thread listening on loopback.
 * Both sides exchange fixed 100-byte packets, with the command in byte 0 and replies carrying the
 * command plus 0x80. The fake accepts two connections. On the first it pushes an unsolicited 0x0F
 * packet, which the session must report as TraceChanged. The second connection shows Begin works
 * again after End.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Zendeza.Services.EvolutionClient;

namespace Zendeza.Tests.EvolutionClient
{
    public class RemoteControlSessionTests
    {
        static byte[] ReadPacket(NetworkStream s)
        {
            var packet = new byte[100];
            // Read may return fewer bytes than asked for, so the loop runs until all 100 have
            // arrived.
            for (int read = 0; read < 100;)
                read += s.Read(packet, read, 100 - read);
            return packet;
        }

        static void Reply(NetworkStream s, byte command)
        {
            var packet = new byte[100];
            packet[0] = command;
            s.Write(packet, 0, 100);
        }

        [Fact]
        public void TraceChangedBeforeAnyCommandIsRaisedAndTheSessionReconnectsAfterEnd()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system choose a free port, which is read back here.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;

            var station = new Thread(() =>
            {
                for (int connection = 0; connection < 2; connection++)
                    using (var client = listener.AcceptTcpClient())
                    {
                        var s = client.GetStream();
                        // The opening request is answered with 0x80+0x33 and the closing one with
                        // 0x80+0x0D. The 0x0F between them comes only on the first connection.
                        ReadPacket(s); Reply(s, 0x80 + 0x33);
                        if (connection == 0)
                            Reply(s, 0x0F);
                        ReadPacket(s); Reply(s, 0x80 + 0x0D);
                    }
            }) { IsBackground = true };
            station.Start();

            var session = new RemoteControlSession("user\\12", "127.0.0.1", port);
            var changed = new ManualResetEvent(false);
            session.TraceChanged += (o, e) => changed.Set();

            Assert.True(session.Begin());
            Assert.True(changed.WaitOne(TimeSpan.FromSeconds(5)));
            Assert.True(session.End());
            Assert.True(session.Begin());
            Assert.True(session.End());
            station.Join(TimeSpan.FromSeconds(5));
            listener.Stop();
        }
    }
}
