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
        private IActorRef currentListener;
        private ManekensDataMessage currentState;
        private Action<ResponseMessage> lastcallback;

        public ManekenDataProvider()
        {
            // Created at system level under the fixed name "parser", so only one provider can
            // exist per actor system.
            parser = Context.System.ActorOf(ManekenDataParser.Props(),"parser");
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
                var task = parser.Ask<ManekensDataMessage>(s);
                // Blocks this actor until the parser's first reply arrives. Only that first reply
                // is used.
                var manekensDataMessage = task.Result;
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
        /// from the new link before reporting Reconnected.
        /// </summary>
        private void TryProvide()
        {
            currentListener = NetworkResolver.Resolve(Context);
            if (currentListener != null)
            {
                currentState = null;
                Task.Run(() =>
                {
                    while (currentState == null)
                    {
                        Task.Delay(100).Wait();
                    }
                    lastcallback(ResponseMessage.Reconnected(currentState));
                });
            }
            else
            {
                lastcallback(ResponseMessage.Failed());
            }
        }
    }
}
