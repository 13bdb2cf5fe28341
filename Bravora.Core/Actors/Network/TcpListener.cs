using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Bravora.Core.Utils;
using Akka.IO;
using Akka.Event;

namespace Bravora.Core.Actors.Network
{
    /// <summary>
    /// TCP counterpart of SerialPortListener, with the same command packets and the same "listener
    /// closed" contract toward the parent.
    /// </summary>
    public class TcpListener : ReceiveActor
    {
        private readonly IPEndPoint endPoint;
        private readonly ILoggingAdapter logger = Logging.GetLogger(Context);
        private readonly IActorRef parent;
        private readonly IActorRef self;
        private Socket client;
        private CancellationTokenSource source;
        private Task listenTask;

        public TcpListener(string ip, int port)
        {
            parent = Context.Parent;
            self = Self;
            endPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            Connected();
            Receive<Commands>(message => Send((byte)message));
        }

        public static Props Props(string ip, int port)
        {
            return Akka.Actor.Props.Create(() => new TcpListener(ip, port));
        }

        protected override void PostStop()
        {
            Send((byte)Commands.Disconnection);
            CloseListener();
            parent.Tell("listener closed");
            base.PostStop();
        }

        private void CloseListener()
        {
            source?.Cancel(false);
            listenTask?.Wait();
            client.Close();
            Context.Stop(Self);
        }

        private void Connected()
        {
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Connection is attempted with a 500 ms timeout. If it fails, no listen task or token
            // source is created, and the listener stops, so the parent hears "listener closed".
            if (NetworkHelpers.Connect(client, endPoint, TimeSpan.FromMilliseconds(500)))
            {
                source = new CancellationTokenSource();
                listenTask = Task.Run(() => ReceiveTcp(source.Token));
                Send((byte) Commands.Connection);
            }
            else
            {
                Context.Stop(Self);
            }
        }

        /// <summary>
        /// Runs on a pool thread. It reads whatever is available and sleeps 10 ms when the socket
        /// is idle. A failed read or a closed connection stops the listener through a message,
        /// since the actor's context is not available on this thread.
        /// </summary>
        private void ReceiveTcp(CancellationToken sourceToken)
        {
            while (!sourceToken.IsCancellationRequested)
            {
                if (client.Available > 0)
                {
                    var received = new byte[client.Available];
                    try
                    {
                        client.Receive(received);
                    }
                    catch (Exception broken)
                    {
                        logger.Debug("Tcp closed by exception", broken);
                        self.Tell(PoisonPill.Instance);
                        return;
                    }

                    parent.Tell(ByteString.FromBytes(received));
                }
                else if (client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                {
                    // Readable with nothing to read: the remote end closed the connection.
                    self.Tell(PoisonPill.Instance);
                    return;
                }
                else
                {
                    Task.Delay(10).Wait();
                }
            }
        }

        private void Send(byte command)
        {
            //Пакет команды из 3 байт, первый начало пакета управления - 0xB1.
            //второй данные команды
            //третий контрольная сумма
            try
            {
                var bytes = new byte[] { 0xB1, command, 0 };
                bytes[2] = CrcHelper.ComputeChecksum8(bytes);
                client.Send(bytes);
            }
            catch (Exception broken)
            {
                // Stops the listener; its PostStop tells the parent "listener closed" once.
                CloseListener();
                logger.Debug("Tcp closed by exception", broken);
            }
        }
    }
}
