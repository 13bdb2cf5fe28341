/*
 * Stores CPR training sessions and their maneken samples in a SQLite file through OrmLite, and
 * rebuilds domain sessions from those rows. One static connection factory, which creates both
 * tables at startup, is shared by all instances, and each method opens its own connection. GetAll
 * passes each header's key pair to GetById. GetById loads the header, then feeds its sample rows
 * back into the domain session. SaveAsync writes a header and its samples in one transaction,
 * linking the samples by the header's generated integer key.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ServiceStack;
using ServiceStack.OrmLite;
using Bravora.Domain.Utils;

namespace Bravora.DataAccess
{
    public class CprSessionRepository : ICprSessionRepository
    {
        private static readonly string SqliteFileDb = PathUtils.MapAbsolutePath("~/Bravora.db");
        private static readonly OrmLiteConnectionFactory DbFactory;
        /// <summary>
        /// Runs once before the class is first used, so both tables exist before any query.
        /// </summary>
        static CprSessionRepository()
        {
            DbFactory = new OrmLiteConnectionFactory(SqliteFileDb, SqliteDialect.Provider);

            using (var db = DbFactory.Open())
            {
                db.CreateTableIfNotExists<Models.CprSession>();
                db.CreateTableIfNotExists<Models.ManekenData>();
            }
        }

        /// <summary>
        /// Yields lazily, so this connection stays open until enumeration ends. Each row then costs
        /// a separate GetById call on a second connection.
        /// </summary>
        public IEnumerable<Domain.Session.CprSession> GetAll()
        {
            using (var dbConnection = DbFactory.Open())
            {
                var query = dbConnection.Select<Models.CprSession>();
                foreach (var session in query)
                {
                    yield return GetById(session.SessionId, session.ManekenId);
                }
            }
        }

        public Domain.Session.CprSession GetById(string sessionId, string manekenId)
        {
            using (var db = DbFactory.Open())
            {
                var databaseSession = db.Single<Models.CprSession>(_ => _.SessionId == sessionId && _.ManekenId == manekenId);
                var session = new Domain.Session.CprSession(
                    sessionId,
                    manekenId,
                    databaseSession.CompressionCount,
                    databaseSession.VentilationCount,
                    databaseSession.StartTime,
                    databaseSession.StopTime)
                {
                    StudentName = databaseSession.StudentName,
                    StudentGroup = databaseSession.StudentGroup
                };

                // Samples are matched on the header's integer Id, which is the value SaveAsync
                // stores in ManekenData.SessionId.
                var manekenData = db.Select<Models.ManekenData>(_ => _.SessionId == databaseSession.Id);
                foreach (var data in manekenData)
                {
                    session.Write(
                        Domain.ManekenDataFactory.CreateDirectData(
                            data.Id,
                            data.Compression,
                            data.CompressionRate,
                            data.Ventilation,
                            data.VentilationRate,
                            data.Hand,
                            data.DateTime));
                }

                return session;
            }
        }

        /// <summary>
        /// The returned Task finishes once the data is committed. If the session lacks a start or
        /// stop time, it finishes without writing anything.
        /// </summary>
        public Task SaveAsync(Domain.Session.CprSession session)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var db = DbFactory.Open())
                {
                    using (var dbTrans = db.OpenTransaction(IsolationLevel.Serializable))
                    {
                        // Unfinished sessions are skipped, and the transaction is disposed with
                        // nothing inserted.
                        if (session.StartTime != null && session.StopTime != null)
                        {
                            var databaseMemory = new Models.CprSession()
                            {
                                SessionId = session.SessionId,
                                ManekenId = session.ManekenId,
                                StartTime = session.StartTime.Value,
                                StopTime = session.StopTime.Value,
                                CompressionCount = session.CycleCompressionCount,
                                VentilationCount = session.CycleVentilationCount,
                                StudentName = session.StudentName,
                                StudentGroup = session.StudentGroup
                            };

                            // selectIdentity makes Insert return the new autoincrement key as a
                            // long. It is cast to int and used as the parent key of every sample
                            // below.
                            databaseMemory.Id = (int) db.Insert(databaseMemory, selectIdentity: true);

                            var newData = new List<Domain.ManekenData>();
                            foreach (var cycle in session.Cycles)
                            {
                                // Samples are gathered cycle by cycle into one list, so that a
                                // single InsertAll writes them all.
                                newData.AddRange(cycle.CprActions.SelectNestedCollections(_ => _.Data));
                            }
                            db.InsertAll(
                                newData.Select(
                                    _ => new Models.ManekenData()
                                    {
                                        SessionId = databaseMemory.Id,
                                        DateTime = _.DateTime,
                                        Compression = _.Compression,
                                        CompressionRate = _.CompressionRate,
                                        Ventilation = _.Ventilation,
                                        VentilationRate = _.VentilationRate,
                                        Hand = _.Hands
                                    }));

                            // Commit happens only after both inserts succeed. If either insert
                            // throws, disposing the uncommitted transaction leaves neither the
                            // header nor its samples stored.
                            dbTrans.Commit();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Only header rows are deleted here. Their samples are tied to them by the cascading
        /// foreign key declared on ManekenData.SessionId.
        /// </summary>
        public void Delete(string sessionId, string manekenId)
        {
            using (var db = DbFactory.Open())
            {
                db.Delete<Models.CprSession>(_ => _.SessionId == sessionId && _.ManekenId == manekenId);
            }
        }
    }
}
