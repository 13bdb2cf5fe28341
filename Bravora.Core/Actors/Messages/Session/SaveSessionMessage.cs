/*
 * Carries a CprSession to be saved. The class has internal visibility.
 */
using Bravora.Domain.Session;

namespace Bravora.Core.Actors.Messages.Session
{
    class SaveSessionMessage
    {
        public SaveSessionMessage(CprSession session)
        {
            Session = session;
        }

        public CprSession Session { get; }
    }
}
