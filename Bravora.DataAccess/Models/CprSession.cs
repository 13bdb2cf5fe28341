/*
 * Table row for a session header. Id is the generated key that sample rows point to, while
 * SessionId and ManekenId together form the repository's lookup key.
 */
using System;
using ServiceStack.DataAnnotations;

namespace Bravora.DataAccess.Models
{
    class CprSession
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string SessionId { get; set; }

        public string ManekenId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public string StudentName { get; set; }

        public string StudentGroup { get; set; }

        public int CompressionCount { get; set; }

        public int VentilationCount { get; set; }
    }
}
