using Akka.Actor;
using Akka.Event;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Domain.Session;
using Bravora.DataAccess;

namespace Bravora.Core.Actors.Session
{
    /// <summary>
    /// Single-use: saves one session, replies "saved" (or "not saved" on failure) to the sender,
    /// then stops itself.
    /// </summary>
    internal class SessionStorageActor : ReceiveActor
    {
        private readonly ILoggingAdapter logger = Logging.GetLogger(Context);
        
        public SessionStorageActor()
        {
            Receive<SaveSessionMessage>(message =>
            {
                var repository = new CprSessionRepository();
                // The continuation runs even if saving faulted; then the fault is logged and
                // "not saved" is sent instead of "saved".
                repository.SaveAsync(message.Session).ContinueWith(task =>
                {
                    if (task.IsFaulted)
                    {
                        logger.Error(task.Exception, "not saved to db");
                        return "not saved";
                    }
                    logger.Info("saved to db");
                    return "saved";
                }).PipeTo(Sender);
                // Stopping right away does not cancel the save in progress or the PipeTo reply.
                Context.Stop(Self);

            });
        }
    }
}
