/*
 * Contract for listing, loading, saving and deleting CPR sessions, each addressed by a session id
 * paired with a maneken id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bravora.DataAccess
{
    public interface ICprSessionRepository
    {
        IEnumerable<Domain.Session.CprSession> GetAll();
        Domain.Session.CprSession GetById(string sessionId, string manekenId);

        Task SaveAsync(Domain.Session.CprSession session);

        void Delete(string sessionId, string manekenId);
    }
}
