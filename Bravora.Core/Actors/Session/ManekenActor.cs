/*
 * Runs one mannequin's CPR session inside a session. It creates and starts a CprSession sized by
 * the configured counts, writes each matching reading into it and sends a fresh snapshot to the
 * view actor. On "save" it stops the session and hands it to a new SessionStorageActor. If the
 * actor is stopped another way, PostStop still stops the session unless StopTime already has a
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Domain;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;

namespace Bravora.Core.Actors.Session
{
    internal class ManekenActor : ReceiveActor
    {
        private readonly IActorRef viewActor;
        private readonly CprSession session;
        private readonly CoreConfiguration configuration = CoreConfiguration.Default;

        public ManekenActor(string sessionid, string manekenId,Student student, IActorRef viewActor)
        {
            this.viewActor = viewActor;
            session = new CprSession(sessionid, manekenId, configuration.CprConfiguration.CompressionCount,
                configuration.CprConfiguration.VentilationCount)
            {
                StudentName = student.Name,
                StudentGroup = student.Group
            };
            session.Start();
            Receive<string>(Handle);
            Receive<ManekensDataMessage>(Handle);
        }

        public static Props Props(string sessionid,KeyValuePair<string,Student> manekenStudentPair, IActorRef viewActor)
        {
            // The pair's key is the mannequin id and its value is the student.
            return Akka.Actor.Props.Create(() => new ManekenActor(sessionid,manekenStudentPair.Key, manekenStudentPair.Value, viewActor));
        }

        public void Handle(string message)
        {
            if (message.Equals("save"))
            {
                session.Stop();
                // Forward keeps the original sender, the SessionActor that sent "save" through its
                // router, so the storage actor's "saved" or "not saved" reply goes to that counter
                // and not to this actor.
                Context.System.ActorOf<SessionStorageActor>().Forward(new SaveSessionMessage(session));
            }
        }

        public void Handle(ManekensDataMessage message)
        {
            // A data message may carry readings for several mannequins. Only the first one whose
            // Id text equals this session's ManekenId is used, and the message is ignored when
            // none matches.
            var data = message.Data.FirstOrDefault(b => b.Id.ToString().Equals(session.ManekenId));
            if (data != null)
            {
                // Adult takes CompressionSliderRangeAdult (58 by default), and any other type
                // takes the baby range (40).
                int depthSlider = configuration.ManekenType == ManekenType.Adult
                    ? configuration.CompressionSliderRangeAdult
                    : configuration.CompressionSliderRangeBaby;

                session.Write(data);

                //Build shapshot
                viewActor.Tell(new SnapshotMessage(session.BuildSnapshot(configuration.SnapshotConfiguration(),depthSlider)));
            }
        }
        
        protected override void PostStop()
        {
            if (!session.StopTime.HasValue) session.Stop();
            base.PostStop();
        }
    }
}
