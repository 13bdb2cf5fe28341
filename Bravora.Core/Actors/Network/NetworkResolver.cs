/*
 * Chooses the hardware link and creates its listener as a child of the given context. TCP to the
 * configured address is used if it is reachable. Otherwise the first serial port whose name
 * contains "COM" and that NetworkHelpers reports usable is chosen.
 */
using System.Linq;
using System.IO.Ports;
using Akka.Actor;
using Akka.Event;
using Bravora.Core.Actors.Messages;
using Bravora.Core.Configuration;
using Bravora.Core.Utils;

namespace Bravora.Core.Actors.Network
{
    public static class NetworkResolver
    {
        private static readonly CoreConfiguration Configuration = CoreConfiguration.Default;

        public static IActorRef Resolve(IUntypedActorContext context)
        {
            // Ports named in the configured SerialPortName are excluded from the search.
            var serialPortNames = SerialPort.GetPortNames()
                .Where(portName => !Configuration.Network.SerialPortName.Contains(portName));
            var logger = Logging.GetLogger(context);
            // TCP is tried first and wins whenever it is reachable, even if a usable serial port
            // exists.
            if (NetworkHelpers.IsTcpHostEnable(Configuration.Network.Ip, Configuration.Network.Port))
            {
                logger.Info("Tcp connected");
                return context.ActorOf(TcpListener.Props(Configuration.Network.Ip, Configuration.Network.Port));
            }

            foreach (var portName in serialPortNames)
            {
                if (!portName.Contains("COM"))
                    continue;
                if (!NetworkHelpers.IsSerialPortEnable(portName))
                    continue;
                logger.Info("Usb connected");
                return context.ActorOf(SerialPortListener.Props(portName));
            }

            logger.Warning("Not resolved network");
            // The provider treats null as a failed attempt and reports Failed to its callback.
            return null;
        }
    }
}
