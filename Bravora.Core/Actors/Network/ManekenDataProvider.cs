using System;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.Event;
using Akka.IO;
using Bravora.Core.Actors.Messages;
using Bravora.Core.Actors.Messages.Network;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Utils;

namespace Bravora.Core.Actors.Network
{
    /// <summary>
    /// Picks a transport, feeds its raw bytes through the parser and publishes decoded mannequin
    /// state on the event stream.
    /// </summary>
    public class ManekenDataProvider : ReceiveActor
    {
        private readonly IActorRef parser;
        private volatile IActorRef currentListener;
        private volatile ManekensDataMessage currentState;
        private Action<ResponseMessage> lastcallback;

        public ManekenDataProvider()
        {
            // Created as this provider's child, so it stops with the provider and a restarted
            // provider can create it again under the same name.
            parser = Context.ActorOf(ManekenDataParser.Props(),"parser");
            WaitCommand();
        }

        public static Props Props()
        {
            return Akka.Actor.Props.Create<ManekenDataProvider>();
        }

        private void WaitCommand()
        {
            // With a listener running, stopping it triggers "listener closed" from its PostStop,
            // and that message starts TryProvide. Without one, TryProvide runs directly.
            Receive<ReconnectMessage>(message =>
            {
                lastcallback = message.Callback;
                if (currentListener != null)
                    Context.Stop(currentListener);
                else
                    TryProvide();
            });
            Receive<string>(message =>
            {
                if (message.Equals("listener closed")) TryProvide();
            });
            Receive<ByteString>(s =>
            {
                // Raw bytes are published before parsing, whether or not they decode.
                Context.System.EventStream.Publish(new HardwareState(s));
                // The parser replies once per complete frame, and each reply arrives here.
                parser.Tell(s);
            });
            Receive<ManekensDataMessage>(manekensDataMessage =>
            {
                // Empty replies mean no complete valid frame, and they leave the last state
                // unchanged.
                if (manekensDataMessage.Data.Count != 0)
                {
                    currentState = manekensDataMessage;
                    Context.System.EventStream.Publish(currentState);
                }
            });
            Receive<Commands>(command => { currentListener?.Tell(command); });
        }

        /// <summary>
        /// Resetting currentState to null makes the background task wait for the first data decoded
        /// from the new link before reporting Reconnected. The task ends without a report once a
        /// later attempt has replaced its listener.
        /// </summary>
        private void TryProvide()
        {
            currentListener = NetworkResolver.Resolve(Context);
            if (currentListener != null)
            {
                currentState = null;
                var listener = currentListener;
                var callback = lastcallback;
                Task.Run(() =>
                {
                    ManekensDataMessage state;
                    while ((state = currentState) == null && listener.Equals(currentListener))
                    {
                        Task.Delay(100).Wait();
                    }
                    if (state != null) callback(ResponseMessage.Reconnected(state));
                });
            }
            else
            {
                lastcallback(ResponseMessage.Failed());
            }
        }
    }
}
