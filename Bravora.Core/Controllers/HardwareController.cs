/*
 * Each call creates another unnamed top-level listener actor that passes hardware states to the
 * given callback. This code never stops it.
 */
using System;
using Bravora.Core.Actors.Messages;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Actors.Network;
using Bravora.Core.Actors.Session;

namespace Bravora.Core.Controllers
{
    public class HardwareController : Controller
    {
        public void StartListenHardware(Action<HardwareState> listenAction)
        {
            System.ActorOf(HardwareStateListener.Props(listenAction));
        }
    }
}
