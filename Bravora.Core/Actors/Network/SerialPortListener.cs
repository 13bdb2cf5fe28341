/*
 * Actor that owns one serial port. It opens the port at 38400 baud, 8N1, and polls it from an
 * async loop, forwarding each read to the parent as a ByteString. It writes Commands to the device
 * as 3-byte packets: 0xB1, the command byte, and an 8-bit checksum. On stop it sends
 * Disconnection, cancels and awaits the loop, closes the port, and tells the parent "listener
 * closed". The parent and Self are kept in fields because the loop runs outside message handling.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Bravora.Core.Utils;
using Akka.IO;
using Akka.Event;

namespace Bravora.Core.Actors.Network
{
    public class SerialPortListener : ReceiveActor
    {
        private readonly ILoggingAdapter logger = Logging.GetLogger(Context);
        private readonly IActorRef parent;
        private readonly IActorRef self;
        private CancellationTokenSource source;
        private SerialPort serialPort;
        private Task listenTask;

        public SerialPortListener(string name)
        {
            parent = Context.Parent;
            self = Self;

            // Opening in the constructor means a port that cannot be opened stops the actor before
            // it handles any message.
            InitSerialPort(name);

            Receive<Commands>(message => Send((byte)message));
        }

        public static Props Props(string name)
        {
            return Akka.Actor.Props.Create(() => new SerialPortListener(name));
        }

        protected override void PostStop()
        {
            // Sent before CloseListener so that the port is still open for the write.
            Send((byte)Commands.Disconnection);
            CloseListener();
            parent.Tell("listener closed");
            base.PostStop();
        }

        private void CloseListener()
        {
            source?.Cancel();
            // Waits for the poll loop to exit so that the port is not read after it is closed.
            listenTask?.Wait();
            serialPort.Close();
            Context.Stop(Self);
        }

        /// <summary>
        /// Polls every 10 ms. A failure reading BytesToRead is treated as a lost port: the listener
        /// is stopped through a message, as this may run off the actor's thread, and its PostStop
        /// tells the parent to reconnect.
        /// </summary>
        private async Task Listen(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                int length;
                try
                {
                    length = serialPort.BytesToRead;
                }
                catch (Exception)
                {
                    self.Tell(PoisonPill.Instance);
                    break;
                }

                // When nothing is waiting, length is 0 and an empty ByteString is still sent to
                // the parent on each poll.
                var received = new byte[length];
                serialPort.Read(received, 0, length);
                parent.Tell(ByteString.FromBytes(received));
                await Task.Delay(10);
            }
        }

        private void InitSerialPort(string name)
        {
            serialPort = new SerialPort()
            {
                PortName = name,
                BaudRate = 38400,
                Parity = Parity.None,
                DataBits = 8,
                DtrEnable = false,
                RtsEnable = false,
                ReadBufferSize = 4096,
                WriteBufferSize = 4096,
                StopBits = StopBits.One,
                ReadTimeout = 1000
            };
            try
            {
                serialPort.Open();
                source = new CancellationTokenSource();
                // Listen runs synchronously up to its first await, so the first poll happens on
                // the constructor's thread.
                listenTask = Listen(source.Token);
                // Connection is announced only after the port has opened.
                Send((byte)Commands.Connection);
            }
            catch (Exception)
            {
                serialPort.Close();
                Context.Stop(Self);
            }

            // Runs on both paths. After a failed open, Send returns at once because the port is
            // not open.
            Send((byte)Commands.Stop);
        }

        protected override void Unhandled(object message)
        {
            // Unhandled messages are logged as a warning and then passed to the base handling.
            logger.Warning("Unhandled" + message);
            base.Unhandled(message);
        }

        private void Send(byte message)
        {
            // Writes to a closed port are skipped without error.
            if (!serialPort.IsOpen) return;
            try
            {
                var bytes = new byte[3];
                bytes[0] = 0xB1;
                bytes[1] = message;
                // The checksum is computed while bytes[2] is still 0, covering the start byte and
                // the command.
                bytes[2] = CrcHelper.ComputeChecksum8(bytes);
                serialPort.Write(bytes, 0, bytes.Length);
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
