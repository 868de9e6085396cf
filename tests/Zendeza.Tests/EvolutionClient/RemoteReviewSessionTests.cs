/*
 * Tests RemoteReviewSession against a single-connection loopback fake. The session runs through
 * begin, open, two note inserts and end, and the fake checks them in that exact order. The fake
 * keeps the raw bytes of both note packets, so once the thread is joined the test can check their
 * layout. An unsolicited 0x0F after the first note must raise TraceChanged.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zendeza.Services.EvolutionClient;

namespace Zendeza.Tests.EvolutionClient
{
    public class RemoteReviewSessionTests
    {
        /// <summary>
        /// The name is sent length-prefixed in ASCII. Its 7 characters fix the byte offsets checked
        /// at the end.
        /// </summary>
        const string Name = "user\\12";

        static byte[] ReadPacket(NetworkStream s)
        {
            var packet = new byte[100];
            for (int read = 0; read < 100;)
                read += s.Read(packet, read, 100 - read);
            return packet;
        }

        static void Reply(NetworkStream s, byte command, byte[] body = null)
        {
            var packet = new byte[100];
            packet[0] = command;
            body?.CopyTo(packet, 1);
            s.Write(packet, 0, 100);
        }

        [Fact]
        public void InsertNoteReachesStationAndReopenRaisesTraceChanged()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            byte[] received = null, longNote = null;

            var station = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var s = client.GetStream();
                    ReadPacket(s); Reply(s, 0x80 + 50);
                    ReadPacket(s);
                    // The open reply body holds, in order: the name length, the name, 0x06, one
                    // unused byte, and five ASCII digits "00042". The session reads those digits
                    // as ExamID 42.
                    var open = new byte[1 + Name.Length + 2 + 5];
                    open[0] = (byte)Name.Length;
                    Encoding.ASCII.GetBytes(Name).CopyTo(open, 1);
                    open[1 + Name.Length] = 0x06;
                    Encoding.ASCII.GetBytes("00042").CopyTo(open, 1 + Name.Length + 2);
                    Reply(s, 0x80 + 5, open);
                    // The first note packet is stored for the layout check after Join. The reply
                    // is followed straight away by the unsolicited 0x0F.
                    received = ReadPacket(s); Reply(s, 0x80 + 54);
                    Reply(s, 0x0F);
                    longNote = ReadPacket(s); Reply(s, 0x80 + 54);
                    ReadPacket(s); Reply(s, 0x80 + 6);
                }
            });
            station.Start();

            var session = new RemoteReviewSession(Name, "127.0.0.1", port);
            var changed = new ManualResetEvent(false);
            session.TraceChanged += (o, e) => changed.Set();

            Assert.True(session.Begin());
            Assert.True(session.Open());
            Assert.Equal(42, session.ExamID);
            Assert.True(session.IsOpen);
            Assert.True(session.IsVideoEnabled);
            Assert.True(session.InsertNote(1234u, "spike"));
            Assert.True(changed.WaitOne(TimeSpan.FromSeconds(10)));
            // a note longer than the packet holds is cut to fit
            Assert.True(session.InsertNote(1234u, new string('n', 120)));
            Assert.True(session.End());
            station.Join();
            listener.Stop();

            // Layout of a note packet: byte 0 is command 54, byte 1 is the name length, and the
            // name starts at byte 2. The uint position follows in BitConverter byte order at 2 +
            // length. The text starts at 10 + length, so with 7 characters the position fills
            // bytes 9 to 12 and the text starts at byte 17.
            var expected = new byte[100];
            expected[0] = 54;
            expected[1] = (byte)Name.Length;
            Encoding.ASCII.GetBytes(Name).CopyTo(expected, 2);
            BitConverter.GetBytes(1234u).CopyTo(expected, 2 + Name.Length);
            Encoding.ASCII.GetBytes("spike").CopyTo(expected, 10 + Name.Length);
            Assert.Equal(expected, received);
            // After the name, 100 − (10 + 7) = 83 bytes are left for text, so the 120-character
            // note is cut to 83 characters.
            Assert.Equal(new string('n', 90 - Name.Length), Encoding.ASCII.GetString(longNote, 10 + Name.Length, 90 - Name.Length));
        }
    }
}
