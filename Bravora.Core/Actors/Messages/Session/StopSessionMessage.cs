/*
 * Asks for the session with the given id to end. IsSave flags whether it is to be saved.
 */
namespace Bravora.Core.Actors.Messages.Session
{
    public class StopSessionMessage
    {
        public StopSessionMessage(string id,bool isSave)
        {
            SessionId = id;
            IsSave = isSave;
        }

        public string SessionId { get; }

        public bool IsSave { get; }
    }
}
