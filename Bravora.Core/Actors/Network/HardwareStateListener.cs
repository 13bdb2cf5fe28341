/*
 * Passes every HardwareState published on the actor system's event stream to a callback given at
 * creation. The callback runs inside this actor's message handling, so it handles one state at a
 * time. It receives only states published after the constructor subscribes.
 */
using System;
using Akka.Actor;
using Bravora.Core.Actors.Messages;

namespace Bravora.Core.Actors.Network
{
    internal class HardwareStateListener : ReceiveActor
    {
        private Action<HardwareState> listenAction;
        public HardwareStateListener(Action<HardwareState> listenAction)
        {
            this.listenAction = listenAction;
            Context.System.EventStream.Subscribe(Self,typeof(HardwareState));
            Receive<HardwareState>(state =>
            {
                this.listenAction(state);
            });
        }

        public static Props Props(Action<HardwareState> listenAction)
        {
            return Akka.Actor.Props.Create(() => new HardwareStateListener(listenAction));
        }
    }
}
