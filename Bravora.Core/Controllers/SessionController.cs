/*
 * Starts and stops SessionActors named "session" plus the session id under /user, so a stop finds
 * its session by the same id. Starting a second session while one with the same id is still
 * running fails on the duplicate actor name.
 */
using Akka.Actor;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Actors.Session;

namespace Bravora.Core.Controllers
{
    public class SessionController : Controller
    {
        private const string Name = "session";

        public void StartSession<T>(T message) where T : StartSessionMessage
        {
            var sessionRef = System.ActorOf(SessionActor.Props(), Name + message.SessionId);
            sessionRef.Tell(message);
        }

        public void StopSession(StopSessionMessage message)
        {
            System.ActorSelection("/user/" + Name + message.SessionId).Tell(message);
        }
    }
}
