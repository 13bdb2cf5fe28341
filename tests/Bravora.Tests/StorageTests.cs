/*
 * Round-trips recorded CPR sessions through CprSessionRepository into the SQLite file Bravora.db
 * beside the test binaries. A helper builds a started session from fixed compression and
 * ventilation series, and the tests check what comes back. They also count the rows of the
 * ManekenData table to confirm that deleting removes a session's samples and that an unstopped
 * session writes nothing. The tests run in the serial Process-wide collection, so row counts taken
 * before and after a call are not disturbed by other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bravora.DataAccess;
using Bravora.Domain;
using Bravora.Domain.Session;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Bravora.Tests
{
    /// <summary>
    /// DisableParallelization keeps every class in this collection from running alongside any other
    /// test.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ProcessWide
    {
        // config.conf in the working directory and Bravora.db beside the binaries are shared by the whole process.
        public const string Name = "Process-wide";
    }

    [Collection(ProcessWide.Name)]
    public class StorageTests
    {
        private readonly CprSessionRepository repository = new CprSessionRepository();

        /// <summary>
        /// Builds a session in slot "2" with a fresh GUID id, so saved rows never collide across
        /// runs; stop: false leaves StopTime unset.
        /// </summary>
        private static CprSession RecordedSession(bool stop = true)
        {
            var session = new CprSession(Guid.NewGuid().ToString(), "2", 30, 2) { StudentName = "Иванов", StudentGroup = "Г-1" };
            session.Start();
            var t = DateTime.Now;
            // Compressions and ventilations are read in step, index by index. Each index feeds one
            // sample into the session.
            int[] compressions = { 0, 20, 50, 30, 10, 25, 48, 0, 0, 0, 0, 0, 0, 0, 35 };
            int[] ventilations = { 0, 0, 0, 0, 0, 0, 0, 0, 300, 500, 0, 0, 400, 0, 0 };
            for (var i = 0; i < compressions.Length; i++)
                session.Write(ManekenDataFactory.CreateDirectData(2, compressions[i], 100 + i, ventilations[i], 0.5f * i, i % 2 == 0, t.AddTicks(i * 3_000_001L)));
            if (stop) session.Stop();
            return session;
        }

        /// <summary>
        /// Counts every ManekenData row in the whole database, not just one session's, so callers
        /// compare counts taken before and after.
        /// </summary>
        private static long SampleRows()
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(AppContext.BaseDirectory, "Bravora.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM ManekenData";
                return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public async Task SavedSessionComesBackTheSame()
        {
            var session = RecordedSession();
            await repository.SaveAsync(session);

            var stored = repository.GetById(session.SessionId, "2");

            Assert.Equal(session.StartTime, stored.StartTime);
            Assert.Equal(session.StopTime, stored.StopTime);
            Assert.Equal("Иванов", stored.StudentName);
            Assert.Equal("Г-1", stored.StudentGroup);
            // Counts are compared first because Zip stops at the shorter list and would otherwise
            // hide missing cycles.
            Assert.Equal(session.Cycles.Count, stored.Cycles.Count);
            foreach (var (expected, actual) in session.Cycles.Zip(stored.Cycles, (a, b) => (a, b)))
            {
                // Only the first sample of each compression is compared, together with its depth
                // and release.
                Assert.Equal(expected.Compressions.Select(c => (c.Depth, c.Release, c.Data.First().DateTime, c.Data.First().Hands, c.Data.First().CompressionRate)),
                    actual.Compressions.Select(c => (c.Depth, c.Release, c.Data.First().DateTime, c.Data.First().Hands, c.Data.First().CompressionRate)));
                Assert.Equal(expected.Ventilation.Select(v => (v.Volume, v.Data.First().DateTime, v.Rate)), actual.Ventilation.Select(v => (v.Volume, v.Data.First().DateTime, v.Rate)));
            }
            Assert.Contains(repository.GetAll(), s => s.SessionId == session.SessionId);
        }

        [Fact]
        public async Task DeleteRemovesTheSessionAndItsSamples()
        {
            var session = RecordedSession();
            // Taken before saving, so the later equality check proves Delete removed exactly the
            // rows this save added.
            var before = SampleRows();
            await repository.SaveAsync(session);
            Assert.True(SampleRows() > before);

            repository.Delete(session.SessionId, "2");

            Assert.Equal(before, SampleRows());
            Assert.DoesNotContain(repository.GetAll(), s => s.SessionId == session.SessionId);
        }

        [Fact]
        public async Task SessionWithoutStopTimeIsNotStored()
        {
            // RecordedSession with stop: false never calls Stop, so SaveAsync receives a session
            // with no StopTime.
            var session = RecordedSession(stop: false);
            var before = SampleRows();

            await repository.SaveAsync(session);

            Assert.Equal(before, SampleRows());
            Assert.DoesNotContain(repository.GetAll(), s => s.SessionId == session.SessionId);
        }
    }
}
