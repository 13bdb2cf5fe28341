using System.IO;
using System.Linq;
using System.Reflection;
using Akka.Actor;
using Akka.IO;
using Akka.TestKit.Xunit2;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Actors.Network;
using Bravora.Core.Configuration;
using Bravora.Core.Utils;
using Xunit;

namespace Bravora.Tests
{
    [Collection(ProcessWide.Name)]
    public class EngineTests : TestKit
    {
        /// <summary>
        /// A frame ends with the byte that makes the whole frame check to zero.
        /// </summary>
        private static byte[] Frame(byte start, params byte[] body)
        {
            var frame = new[] { start }.Concat(body).ToArray();
            return frame.Concat(new[] { frame.ComputeChecksum8() }).ToArray();
        }

        internal static void ResetConfiguration()
        {
            typeof(CoreConfiguration).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public EngineTests()
        {
            ResetConfiguration();
            File.Delete("config.conf");
        }

        private Akka.Actor.IActorRef Parser() => Sys.ActorOf(ManekenDataParser.Props());

        [Fact]
        public void GroupFrameBecomesSixMannequins()
        {
            var body = new byte[36];
            new byte[] { 1, 40, 100, 0, 0, 1 }.CopyTo(body, 0);
            new byte[] { 2, 0, 0, 10, 50, 0 }.CopyTo(body, 6);

            Parser().Tell(ByteString.FromBytes(Frame(0xA0, body)), TestActor);

            var data = ExpectMsg<ManekensDataMessage>().Data.ToList();
            Assert.Equal(new[] { 1, 2, 0, 0, 0, 0 }, data.Select(d => d.Id));
            Assert.Equal((40, 100, 0, true), (data[0].Compression, data[0].CompressionRate, data[0].Ventilation, data[0].Hands));
            Assert.Equal((0, 300, 1f, false), (data[1].Compression, data[1].Ventilation, data[1].VentilationRate, data[1].Hands));
            Assert.Empty(ExpectMsg<ManekensDataMessage>().Data);
        }

        [Fact]
        public void SingleFrameFillsItsSlot()
        {
            Parser().Tell(ByteString.FromBytes(Frame(0xA1, 3, 30, 0, 0, 0, 0)), TestActor);

            var data = ExpectMsg<ManekensDataMessage>().Data.ToList();
            Assert.Equal(new[] { 0, 0, 3, 0, 0, 0 }, data.Select(d => d.Id));
            Assert.Equal(30, data[2].Compression);
        }

        [Fact]
        public void FrameWithBadChecksumIsDropped()
        {
            var frame = Frame(0xA1, 3, 30, 0, 0, 0, 0);
            frame[7] ^= 0x5A;

            Parser().Tell(ByteString.FromBytes(frame), TestActor);

            Assert.Empty(ExpectMsg<ManekensDataMessage>().Data);
            ExpectNoMsg(200);
        }

        [Fact]
        public void FrameSplitOverTwoReadsIsCompletedByTheSecond()
        {
            var frame = Frame(0xA0, Enumerable.Repeat((byte)1, 36).ToArray());
            var parser = Parser();

            parser.Tell(ByteString.FromBytes(new byte[] { 0x13, 0x37 }.Concat(frame.Take(20)).ToArray()), TestActor);
            Assert.Empty(ExpectMsg<ManekensDataMessage>().Data);
            parser.Tell(ByteString.FromBytes(frame.Skip(20).ToArray()), TestActor);

            Assert.Equal(6, ExpectMsg<ManekensDataMessage>().Data.Count(d => d.Id == 1));
        }

        [Fact]
        public void ProviderMadeAgainPublishesEveryFrameOfARead()
        {
            var first = Sys.ActorOf(ManekenDataProvider.Props());
            Watch(first);
            Sys.Stop(first);
            ExpectTerminated(first);
            Sys.EventStream.Subscribe(TestActor, typeof(ManekensDataMessage));
            var provider = Sys.ActorOf(ManekenDataProvider.Props());

            provider.Tell(ByteString.FromBytes(Frame(0xA1, 3, 30, 0, 0, 0, 0).Concat(Frame(0xA1, 3, 45, 0, 0, 0, 0)).ToArray()));

            Assert.Equal(30, ExpectMsg<ManekensDataMessage>().Data.ElementAt(2).Compression);
            Assert.Equal(45, ExpectMsg<ManekensDataMessage>().Data.ElementAt(2).Compression);
        }

        [Fact]
        public void TcpListenerThatCannotConnectTellsItsParent()
        {
            ActorOfAsTestActorRef<TcpListener>(TcpListener.Props("127.0.0.1", SystemTests.FreePort()), TestActor);

            ExpectMsg("listener closed");
        }

        [Fact]
        public void ConfigurationDefaultsAreWrittenAndAFilesValuesRead()
        {
            var defaults = CoreConfiguration.Default;
            Assert.True(File.Exists("config.conf"));
            Assert.Equal(("127.0.0.1", 4001, 30), (defaults.Network.Ip, defaults.Network.Port, defaults.CprConfiguration.CompressionCount));

            File.WriteAllText("config.conf", File.ReadAllText("config.conf").Replace("4001", "5123").Replace("\"RU\"", "\"ENG\""));
            ResetConfiguration();

            Assert.Equal((5123, "ENG"), (CoreConfiguration.Default.Network.Port, CoreConfiguration.Default.Language));
        }
    }
}
