/*
 * Exercises the service base with its static container, and struct serialization over a file
 * stream. The first test follows one service through lookup by type and by numeric key, a repeated
 * start, and unregistration, which stops it and leaves it unable to start again. The second holds
 * one start open on an event so that a second thread's start overlaps it, then checks the start
 * override ran once. The third writes a packed 18-byte record at offset 100 of a temp file and
 * reads it back field by field.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;
using Zendeza.Framework.Utility;
using Zendeza.Framework.Utility.Services;

namespace Zendeza.Tests.Framework
{
    public class UtilityTests
    {
        /// <summary>
        /// The start and stop overrides count their calls, so the tests can see how often the base
        /// class ran them. Instance and Window reach the container through Get: one entry is keyed
        /// by type alone and one by type and id.
        /// </summary>
        public class CountingService : ServiceBase
        {
            public int Starts, Stops;
            protected override bool InternalStart() { Starts++; return true; }
            protected override bool InternalStop() { Stops++; return true; }
            public static CountingService Instance => Get<CountingService>();
            public static CountingService Window(int id) => Get<CountingService>(id);
        }

        [Fact]
        public void ServiceBaseRegistersStartsStopsAndUnregisters()
        {
            var service = CountingService.Instance;               // built and registered by type
            Assert.Same(service, IocServiceContainer.GetService<CountingService>());
            Assert.Same(service, CountingService.Instance);
            // Both calls return true, but the counter stays at 1 because a second start on a
            // running service does not run InternalStart again.
            Assert.True(service.Start() && service.Start());
            Assert.Equal(1, service.Starts);

            var window = CountingService.Window(7);                 // keyed by id, apart from the other
            Assert.NotSame(service, window);
            Assert.Same(window, IocServiceContainer.GetService<CountingService>(7));
            // Get with id 7 created only that key, so key 8 has no entry.
            Assert.False(IocServiceContainer.HasService<CountingService>(8));

            service.Unregister();                                   // stops, then leaves the container
            Assert.Equal(1, service.Stops);
            Assert.False(IocServiceContainer.HasService<CountingService>());
            Assert.False(service.Start());                          // terminated
            Assert.True(IocServiceContainer.HasService<CountingService>(7));
            // The keyed entry outlives the type entry and must be removed on its own, so the id-7
            // service does not stay in the shared container after the test.
            IocServiceContainer.UnregisterService<CountingService>(7);
            Assert.Null(IocServiceContainer.GetService<CountingService>(7));
        }

        /// <summary>
        /// InternalStart blocks on Release, so a start stays in progress until the test sets the
        /// event. The counter uses Interlocked because two threads may enter.
        /// </summary>
        public class SlowStartService : ServiceBase
        {
            public int Starts;
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
            protected override bool InternalStart() { Interlocked.Increment(ref Starts); Release.Wait(); return true; }
        }

        [Fact]
        public void TwoThreadsStartingTheServiceStartItOnce()
        {
            var service = new SlowStartService();
            // Registered by hand because the service is built with new rather than through Get.
            service.Register<SlowStartService>();
            var first = new Thread(() => service.Start());
            var second = new Thread(() => service.Start());
            first.Start();
            // Waits until the first thread is inside InternalStart, so the second start begins
            // while the first is still running.
            SpinWait.SpinUntil(() => service.Starts == 1);
            second.Start();
            // The second thread must already be blocked before the release. Otherwise it could
            // start only after the first had finished, and the test would not make the two starts
            // overlap.
            SpinWait.SpinUntil(() => (second.ThreadState & ThreadState.WaitSleepJoin) != 0);
            service.Release.Set();
            first.Join();
            second.Join();
            // Unregistering before the assert keeps the service out of the shared container even
            // when the count check fails.
            service.Unregister();
            Assert.Equal(1, service.Starts);
        }

        /// <summary>
        /// Pack = 1 leaves no padding: 8 name bytes + 4 + 2 + 4 = 18, the ObjectSize checked below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        struct Record
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] Name;
            public uint Offset;
            public short Count;
            public float Ratio;
        }

        [Fact]
        public void StructRoundTripsThroughSafeStream()
        {
            var path = Path.GetTempFileName();
            try
            {
                // The name is trimmed to exactly the 8 bytes the marshalled array needs. The
                // offset has its high bit set and the count is negative, so sign handling is part
                // of the round trip.
                var record = new Record { Name = "FREQBAND".TrimStringToAnsiByteArray(8), Offset = 0xFFFFFFF0, Count = -3, Ratio = 0.25f };
                using (var stream = new SafeStream(path, FileMode.Create))
                {
                    var helper = new SerializationHelper<Record>(stream);
                    Assert.Equal(18, helper.ObjectSize);
                    helper.SafeWrite(record, 100);                  // past the end: the file grows
                    // 100 + 18 = 118, so the write at offset 100 extends the new empty file.
                    Assert.Equal(118, stream.Length);
                }
                using (var stream = new SafeStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var read = new SerializationHelper<Record>(stream).SafeRead(100);
                    Assert.Equal("FREQBAND", read.Name.AnsiByteArrayToString());
                    Assert.Equal(record.Offset, read.Offset);
                    Assert.Equal(record.Count, read.Count);
                    Assert.Equal(record.Ratio, read.Ratio);
                    // A read at 110 would need bytes up to 127, but the file ends at 118. The
                    // short read throws instead of returning partial data.
                    Assert.Throws<EndOfStreamException>(() => stream.SafeRead(110, new byte[18], 18));
                }
            }
            finally
            {
                // Deleted in finally so the temp file is removed even when an assert fails.
                File.Delete(path);
            }
        }
    }
}
