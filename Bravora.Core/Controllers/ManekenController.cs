/*
 * Sends reconnect requests and commands to the top-level actor that MedicalSystem names
 * ManekenDataProvider, looked up by path on every call. If that actor is absent, Akka sends the
 * messages to dead letters.
 */
using System;
using Bravora.Core.Actors.Messages.Network;
using Bravora.Core.Utils;

namespace Bravora.Core.Controllers
{
    public class ManekenController : Controller
    {
        public void Reconnect(Action<ResponseMessage> callback)
        {
            System.ActorSelection("/user/ManekenDataProvider").Tell(new ReconnectMessage(callback));
        }

        public void Send(Commands command)
        {
            System.ActorSelection("/user/ManekenDataProvider").Tell(command);
        }
    }
}
