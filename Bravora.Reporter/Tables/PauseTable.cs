/*
 * Builds the pause row: session length, number of cycles, time without compressions and inactivity
 * time. Each is appended to data as whole seconds, in that order. Both times come from
 * CprSessionSnapshot.
 */
using System;
using System.Collections.Generic;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;

namespace Bravora.Reporter.Tables
{
    internal class PauseTable
    {
        public List<object> data = new List<object>();

        private int Total { get; set; }
        private int CyclesCount { get; set; }
        private int InactiveBlood { get; set; }
        private int InactiveTime { get; set; }

        public PauseTable(CprSession session)
        {
            data.Add(CalculateTotal(session));
            data.Add(CalculateCyclesCount(session));
            data.Add(CalculateInactiveBlood(session));
            data.Add(CalculateInactiveTime(session));

        }
   
        private int CalculateTotal(CprSession session)
        {
            // The cast drops fractional seconds, so 95.8 s is reported as 95.
            Total = (int)session.Time.TotalSeconds;
            return Total;
        }

        private int CalculateCyclesCount(CprSession session)
        {
            CyclesCount = session.Cycles.Count;
            return CyclesCount;
        }

        private int CalculateInactiveBlood(CprSession session)
        {
            // Time without compressions as computed by CprSessionSnapshot, truncated to whole
            // seconds like the other values.
            TimeSpan time =  CprSessionSnapshot.CalculateUnCompressionTime(session);
            InactiveBlood = (int)time.TotalSeconds;
            
            return InactiveBlood;
        }

        private int CalculateInactiveTime(CprSession session)
        {
            TimeSpan time = CprSessionSnapshot.CalculateInactivityTime(session);
            InactiveTime = (int) time.TotalSeconds;
            
            return InactiveTime;
        }
    }
}
