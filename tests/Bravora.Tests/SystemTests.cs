/*
 * Runs MedicalSystem end to end against a local Hub that replays the cpr-cycle.txt script over TCP
 * on loopback. Each test rewrites the saved configuration to point at the hub's port before
 * building the system. The tests then drive ManekenController, SessionController and
 * HardwareController through their callbacks. Results are gathered in blocking or concurrent
 * collections and awaited with timeouts, so a missing response fails the test instead of hanging
 * it. Sessions saved by the engine are checked through CprSessionRepository. The class shares the
 * serial Process-wide collection with the storage tests because both use the same config and
 * database files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Bravora.Core;
using Bravora.Core.Actors.Messages.Network;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.Core.Utils;
using Bravora.DataAccess;
using ManekenHub;
using Xunit;

namespace Bravora.Tests
{
    /// <summary>
    /// The engine as the program uses it: MedicalSystem and its controllers against the hub stand-in.
    /// </summary>
    [Collection(ProcessWide.Name)]
    public class SystemTests : IDisposable
    {
        // NetworkResolver keeps the configuration it first reads, so every test of the process uses this port.
        private static readonly int HubPort = FreePort();

        /// <summary>
        /// Created in the constructor but not started; tests that need a listener call hub.Start
        /// themselves.
        /// </summary>
        private readonly Hub hub;
        private readonly MedicalSystem system;
        /// <summary>
        /// Collects every raw packet the hub receives from the system, for
        /// SendReachesTheHubAsACommandPacket.
        /// </summary>
        private readonly BlockingCollection<byte[]> commands = new BlockingCollection<byte[]>();

        /// <summary>
        /// Records snapshots from any thread and signals Ended once the session finishes, so Run
        /// can wait on it.
        /// </summary>
        private class Subscriber : ISessionSnapshotSubscriber
        {
            public readonly ConcurrentQueue<SnapshotMessage> Snapshots = new ConcurrentQueue<SnapshotMessage>();
            public readonly ManualResetEventSlim Ended = new ManualResetEventSlim();
            public void OnSnapshot(SnapshotMessage snapshotMessage) => Snapshots.Enqueue(snapshotMessage);
            public void OnSessionEnd() => Ended.Set();
        }

        static SystemTests()
        {
            // NetworkHelpers.Connect blocks an actor's thread while BeginConnect completes on the thread pool; with two
            // cores .NET 10 on Linux injects pool threads too slowly for its 500 ms timeout (.NET Framework completes it on IOCP).
            ThreadPool.SetMinThreads(32, 32);
        }

        /// <summary>
        /// The configuration is saved before MedicalSystem is constructed, so the system connects
        /// to this loopback port and not to a previously stored address.
        /// </summary>
        public SystemTests()
        {
            EngineTests.ResetConfiguration();
            CoreConfiguration.Default.Network.Ip = IPAddress.Loopback.ToString();
            CoreConfiguration.Default.Network.Port = HubPort;
            CoreConfiguration.Default.Save();
            var script = Path.Combine(AppContext.BaseDirectory, "cpr-cycle.txt");
            // The hub is built from the script file copied beside the binaries, with a 5 ms
            // TimeSpan.
            hub = new Hub(HubPort, Script.Parse(File.ReadAllLines(script)), TimeSpan.FromMilliseconds(5));
            hub.CommandReceived += commands.Add;
            system = new MedicalSystem();
        }

        public void Dispose()
        {
            hub.Dispose();
            system.Dispose();
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port; the listener is stopped so the hub
        /// can bind that port later.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Only the first response is returned. If none arrives within 10 s the assertion fails.
        /// </summary>
        private ResponseMessage Reconnect()
        {
            var response = new BlockingCollection<ResponseMessage>();
            system.Controller<ManekenController>().Reconnect(response.Add);
            Assert.True(response.TryTake(out var message, TimeSpan.FromSeconds(10)));
            return message;
        }

        /// <summary>
        /// Order matters: the hub starts, the reconnect must succeed, then the session starts and
        /// runs for 1.5 s of script data. A null stopWithSave sends no stop, leaving the session to
        /// end on its own. Either way Run waits up to 10 s for OnSessionEnd.
        /// </summary>
        private Subscriber Run(StartSessionMessage start, bool? stopWithSave)
        {
            hub.Start();
            Assert.Equal(ResponseMessage.ConnectionStatus.Reconnected, Reconnect().Type);
            var sessions = system.Controller<SessionController>();
            var subscriber = (Subscriber)start.Subscriber;
            sessions.StartSession(start);
            Thread.Sleep(1500);
            if (stopWithSave != null) sessions.StopSession(new StopSessionMessage(start.SessionId, stopWithSave.Value));
            Assert.True(subscriber.Ended.Wait(TimeSpan.FromSeconds(10)));
            return subscriber;
        }

        private static Dictionary<string, Student> Slot1() =>
            new Dictionary<string, Student> { ["1"] = new Student { Name = "Петров", Group = "7" } };

        [Fact]
        public void ReconnectReportsTheHubsSlots()
        {
            hub.Start();

            var response = Reconnect();

            Assert.Equal(ResponseMessage.ConnectionStatus.Reconnected, response.Type);
            // State is indexed by slot number 1 to 6. Only slots 1 and 2 are reported as occupied.
            Assert.Equal(new[] { true, true, false, false, false, false }, Enumerable.Range(1, 6).Select(slot => response.State[slot]));
        }

        [Fact]
        public void ReconnectWithNothingListeningFails()
        {
            // hub.Start is never called here, so nothing accepts the connection and the controller
            // reports Failed.
            Assert.Equal(ResponseMessage.ConnectionStatus.Failed, Reconnect().Type);
        }

        [Fact]
        public void HubClosingTheLinkIsReportedAsAFailedReconnect()
        {
            hub.Start();
            var responses = new BlockingCollection<ResponseMessage>();
            system.Controller<ManekenController>().Reconnect(responses.Add);
            Assert.True(responses.TryTake(out var connected, TimeSpan.FromSeconds(10)));
            Assert.Equal(ResponseMessage.ConnectionStatus.Reconnected, connected.Type);

            // Disposing the hub drops the open link. The same callback then receives a second
            // response, which must be Failed.
            hub.Dispose();

            Assert.True(responses.TryTake(out var lost, TimeSpan.FromSeconds(10)));
            Assert.Equal(ResponseMessage.ConnectionStatus.Failed, lost.Type);
        }

        [Fact]
        public void SendReachesTheHubAsACommandPacket()
        {
            hub.Start();
            Reconnect();

            system.Controller<ManekenController>().Send(Commands.StartExam);

            // The expected packet is 0xB1, the command byte, and a checksum byte from
            // ComputeChecksum8 over a literal three-byte array.
            var expected = new byte[] { 0xB1, (byte)Commands.StartExam, new byte[] { 0xB1, 0x5C, 0 }.ComputeChecksum8() };
            // Contains returns at the first matching packet. If none arrives within 5 s, the
            // cancelled token makes the enumeration throw, failing the test.
            Assert.Contains(commands.GetConsumingEnumerable(new CancellationTokenSource(5000).Token), packet => packet.SequenceEqual(expected));
        }

        [Fact]
        public void SavedSessionIsStoredWithItsCycles()
        {
            var id = Guid.NewGuid().ToString();

            var subscriber = Run(new StartSessionMessage(id, Slot1(), new Subscriber()), stopWithSave: true);

            // Expects at least one snapshot whose current compression value is exactly 50.
            Assert.Contains(subscriber.Snapshots, s => s.Snapshot.CompressionCurrentValue == 50);
            var stored = new CprSessionRepository().GetById(id, "1");
            Assert.Equal("Петров", stored.StudentName);
            Assert.NotEmpty(stored.Cycles.SelectMany(c => c.Compressions));
        }

        [Fact]
        public void SessionStoppedWithoutSaveIsNotStored()
        {
            var id = Guid.NewGuid().ToString();

            var subscriber = Run(new StartSessionMessage(id, Slot1(), new Subscriber()), stopWithSave: false);

            Assert.NotEmpty(subscriber.Snapshots);
            Assert.DoesNotContain(new CprSessionRepository().GetAll(), s => s.SessionId == id);
        }

        [Fact]
        public void TimedSessionEndsByItselfAndIsStored()
        {
            var id = Guid.NewGuid().ToString();

            // The one-second timed session has no stop sent, so it is stored only if the engine
            // ends and saves it itself.
            Run(new StartSessionWithTimeMessage(id, Slot1(), new Subscriber(), TimeSpan.FromSeconds(1)), stopWithSave: null);

            Assert.Contains(new CprSessionRepository().GetAll(), s => s.SessionId == id);
        }

        [Fact]
        public void HardwareListenerGetsEachReadsBytes()
        {
            var reads = new BlockingCollection<byte[]>();
            // The listener is registered before the hub starts, so reads from the first packets
            // are captured too.
            system.Controller<HardwareController>().StartListenHardware(state => reads.Add(state.Bytes.ToArray()));
            hub.Start();
            Reconnect();

            // Some read must contain the byte 0xA0 within 5 s.
            Assert.Contains(reads.GetConsumingEnumerable(new CancellationTokenSource(5000).Token), bytes => bytes.Contains((byte)0xA0));
        }
    }
}
