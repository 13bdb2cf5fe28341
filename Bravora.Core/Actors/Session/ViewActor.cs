/*
 * Passes snapshots from the mannequin actors to a subscriber held only by a weak reference, so
 * this actor does not keep the subscriber alive. If the subscriber is gone when a snapshot
 * arrives, it asks the session actor to stop. When this actor stops, it tells a still-living
 * subscriber that the session ended.
 */
using System;
using Akka.Actor;
using Akka.Event;
using Bravora.Core.Actors.Messages.Session;

namespace Bravora.Core.Actors.Session
{
    internal class ViewActor : ReceiveActor
    {
        private readonly IActorRef sessionActorRef;
        private readonly WeakReference<ISessionSnapshotSubscriber> subscriber;
        private readonly ILoggingAdapter logger = Logging.GetLogger(Context);
        
        public ViewActor(ISessionSnapshotSubscriber subscriber, IActorRef sessionActorRef)
        {
            this.sessionActorRef = sessionActorRef;
            this.subscriber = new WeakReference<ISessionSnapshotSubscriber>(subscriber);
            ListenSnapshot();
        }

        public static Props Props(ISessionSnapshotSubscriber subscriber, IActorRef sessionActorRef)
        {
            return Akka.Actor.Props.Create(() => new ViewActor(subscriber, sessionActorRef));
        }

        private void ListenSnapshot()
        {
            Receive<SnapshotMessage>(message =>
            {
                if (subscriber.TryGetTarget(out var sub))
                {
                    sub.OnSnapshot(message);
                }
                else
                {
                    Context.Stop(sessionActorRef);
                }
                
            });
        }

        protected override void PostStop()
        {
            if (subscriber.TryGetTarget(out var sub))
            {
                // This actor is a child of SessionActor, so this runs whenever that session stops,
                // whether by a plain stop, a timed stop or after saving.
                sub.OnSessionEnd();
            }
            logger.Info("On Session Ended");
            base.PostStop();
        }
    }
}
