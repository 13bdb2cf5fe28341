/*
 * Records a live CPR session from the manikin samples passed to Write. The samples are grouped
 * into Cycle objects, each of which splits its share into compression, ventilation and inactivity
 * actions. Start must be called before Write or Stop. Stop can be called only once. Time reports
 * elapsed time from StartTime to StopTime, or to now while the session runs. Current keeps the
 * most recent sample for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bravora.Domain.Session
{
    public class CprSession
    {
        private readonly List<Cycle> cycles;

        public string SessionId { get; private set; }
        public string ManekenId { get; private set; }
        /// <summary>
        /// Handed unchanged to every Cycle this session creates, together with
        /// CycleVentilationCount.
        /// </summary>
        public int CycleCompressionCount { get; }

        public int CycleVentilationCount { get; }

        public string StudentName { get; set; }
        public string StudentGroup { get; set; }

        public IReadOnlyCollection<Cycle> Cycles { get => cycles; }
        public DateTime? StartTime { get; private set; }
        public DateTime? StopTime { get; private set; }

        public ManekenData Current { get; private set; }

        /// <summary>
        /// Zero before Start, grows with the clock while running, and is fixed once StopTime is
        /// set.
        /// </summary>
        public TimeSpan Time
        {
            get
            {
                if (StartTime != null)
                {
                    if (StopTime != null)
                    {
                        return StopTime.Value - StartTime.Value;
                    }

                    return DateTime.Now - StartTime.Value;
                }

                return TimeSpan.Zero;
            }
        }

        public CprSession(string sessionId, string manekenId, int compressionCount, int ventilationCount)
        {
            this.SessionId = sessionId;
            this.ManekenId = manekenId;
            this.CycleCompressionCount = compressionCount;
            this.CycleVentilationCount = ventilationCount;
            this.cycles = new List<Cycle>();
        }

        /// <summary>
        /// Restores a finished session with known times. Write still works afterwards because
        /// StartTime is set.
        /// </summary>
        public CprSession(string sessionId, string manekenId, int compressionCount, int ventilationCount, DateTime start, DateTime stop)
            : this(sessionId, manekenId, compressionCount, ventilationCount)
        {
            StartTime = start;
            StopTime = stop;
        }

        public void Start()
        {
            StartTime = DateTime.Now;
        }

        public void Stop()
        {
            if (StartTime == null) throw new InvalidOperationException("session is not started");
            if (StopTime != null) throw new InvalidOperationException("session ended");

            StopTime = DateTime.Now;
        }

        /// <summary>
        /// The first cycle is created lazily on the first sample. Only the last cycle receives
        /// data. When it reports that it has ended by returning a successor, the successor is
        /// appended and becomes the target of the next Write.
        /// </summary>
        public void Write(ManekenData manekenData)
        {
            if (StartTime == null) throw new InvalidOperationException("session is not started");

            if (!Cycles.Any())
            {
                this.cycles.Add(new Cycle(this.CycleCompressionCount, this.CycleVentilationCount));
            }

            // Set before forwarding, so Current reflects this sample even if the cycle rolls over.
            Current = manekenData;

            var newCycle = this.cycles.Last().AddData(Current);

            if (newCycle != null)
            {
                this.cycles.Add(newCycle);
            }
        }
    }
}
