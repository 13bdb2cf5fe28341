/*
 * Table row for one maneken sample. SessionId holds the integer Id of its CprSession row, with
 * cascading delete and update declared on that key.
 */
using System;
using ServiceStack.DataAnnotations;

namespace Bravora.DataAccess.Models
{
    class ManekenData
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(CprSession), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
        public int SessionId { get; set; }

        public DateTime DateTime { get; set; }

        public int Compression { get; set; }

        public int CompressionRate { get; set; }

        public int Ventilation { get; set; }

        public float VentilationRate { get; set; }

        public bool Hand { get; set; }
    }
}
