/*
 * Runs one training session as a state machine: WaitStart, then Working, then optionally WaitSave,
 * each installed with Become so that only that state's messages are handled. Starting creates a
 * view actor, one named ManekenActor per student and a broadcast router over them. The router is
 * subscribed to ManekensDataMessage, so every mannequin sees all data. Stopping unsubscribes it,
 * then either stops at once or asks every mannequin to save and counts their replies. Stopping
 * this actor also stops its children.
 */
using System;
using System.Linq;
using Akka.Actor;
using Akka.Event;
using Akka.Routing;
using Bravora.Core.Actors.Messages.Session;

namespace Bravora.Core.Actors.Session
{
    public class SessionActor : ReceiveActor
    {
        private string Id { get; set; }
        private IActorRef ManekensRouter { get; set; }
        private ICancelable sessionCancelToken;
        private int manekensCount;
        private readonly ILoggingAdapter logger = Logging.GetLogger(Context);

        public SessionActor()
        {
            WaitStart();
        }

        public static Props Props()
        {
            return Akka.Actor.Props.Create(() => new SessionActor());
        }

        private void WaitStart()
        {
            Action<StartSessionMessage> startSessionBase = message =>
            {
                Id = message.SessionId;
                CreateManekenGroup(message);
                // Subscribing comes after CreateManekenGroup because the router must exist before
                // it can be given to the event stream.
                Context.System.EventStream.Subscribe(ManekensRouter,typeof(ManekensDataMessage));
                Become(Working);
            };
            
            Receive<StartSessionMessage>(message =>
            {
                startSessionBase(message);

                // A timed start also schedules a StopSessionMessage with IsSave true to itself, so
                // the session ends and saves when the time runs out unless it is stopped earlier.
                if (message is StartSessionWithTimeMessage)
                {
                    var time = (message as StartSessionWithTimeMessage).Time;
                    sessionCancelToken = Context.System.Scheduler.ScheduleTellOnceCancelable(time, Self,
                        new StopSessionMessage(Id, true), Self);
                }
            });
        }

        private void Working()
        {
            Receive<StopSessionMessage>(message =>
            {
                // Cancels the pending timed stop when another stop arrives first. If this message
                // is the timed stop itself, the cancel has no effect.
                if(sessionCancelToken != null && sessionCancelToken.Token.CanBeCanceled) sessionCancelToken.Cancel();
                
                Context.System.EventStream.Unsubscribe(ManekensRouter,typeof(ManekensDataMessage));
                
                if (message.IsSave)
                {
                    // Sent from inside this actor, so Self is the sender. Each ManekenActor
                    // forwards it to storage, and the replies come back here to WaitSave.
                    ManekensRouter.Tell("save");
                    Become(WaitSave);
                }
                else
                {
                    Context.Stop(Self);
                }
            });
        }
        
        private void WaitSave()
        {
            Receive<string>( s =>
            {
                if (s.Equals("saved") || s.Equals("not saved"))
                {
                    // Stops only after each mannequin has replied once, saved or not. With zero
                    // mannequins no reply ever comes, and this state never ends.
                    manekensCount--;
                    if (manekensCount == 0)
                    {
                        Context.Stop(Self);
                    }
                }
            });
        }

        private void CreateManekenGroup(StartSessionMessage message)
        {
            var viewActor = Context.ActorOf(ViewActor.Props(message.Subscriber, Self));
            var manekenRef = message.StudentManekenDictionary
                .Select(b => Context.ActorOf(ManekenActor.Props(Id, b, viewActor),"Maneken"+b.Key).Path.ToStringWithoutAddress()).ToList();
            
            manekensCount = message.StudentManekenDictionary.Count;
            ManekensRouter = Context.ActorOf(Akka.Actor.Props.Empty.WithRouter(new BroadcastGroup(manekenRef)));
        }

        
        protected override void PostStop()
        {
            base.PostStop();
            logger.Info("Session closed");
        }
    }
}
