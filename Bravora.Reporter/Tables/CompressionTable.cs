/*
 * Builds the compression summary row of a CPR session report. The constructor runs each Calculate
 * method once and appends the results to data. Each method flattens every cycle's Compressions
 * into one sequence. Several methods also store their result in a private property that later
 * steps read, so the call order matters: the right-compression count must be set before the false
 * count and the right percent, and the total count before the right percent. Percent figures come
 * from CompressionSnapshot helpers and are truncated to whole numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Core.Configuration;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;
using Bravora.Domain.Utils;

namespace Bravora.Reporter.Tables
{
    internal class CompressionTable
    {
        /// <summary>
        /// Holds the thresholds shared with the efficiency calculations; each table reads them from
        /// the default snapshot configuration.
        /// </summary>
        private readonly Configuration config = CoreConfiguration.Default.SnapshotConfiguration();

        /// <summary>
        /// Base depth; subtracting DepthEfficiencyParameter from it gives the minimum depth for a
        /// right compression.
        /// </summary>
        private readonly double normalCompressionValue = 30;

        /// <summary>
        /// Holds eleven values in Add order: total, right, false, right hands, wrong hands,
        /// incomplete release, ratio, rate percent, right percent, depth percent and hand percent.
        /// </summary>
        public List<object> data = new  List<object>();
        private double AverageFrecuency { get; set; }
        private double AverageFrecuencyPercent { get; set; }
        private int RightCompressionsCount { get; set; }
        private int TotalCompressionsCount { get; set; }
        private int RightCompressionsPercent { get; set; }
        private int FalseCompressionCount { get; set; }
        private double AverageDepth { get; set; }
        private double AverageDepthPercent { get; set; }
        private int RightHandPosition { get; set; }
        private int RightHandPositionPercent { get; set; }
        private int WrongHandPosition { get; set; }
        private int IncompleteRelease { get; set; }
        private string Ratio { get; set; }

        public CompressionTable(CprSession session)
        {
            // Keep this order: the false count and the right percent read properties set by the
            // first two calls.
            data.Add(CalculateTotalCompressionsCount(session));
            data.Add(CalculateRightCompressionsCount(session));
            data.Add(CalculateFalseCompressionCount(session));
            data.Add(CalculateRightHandPosition(session));
            data.Add(CalculateWrongHandPosition(session));
            data.Add(CalculateIncompleteRelease(session));
            data.Add(CalculateRatio(session));
            data.Add(CalculateAverageFrecuencyPercent(session));
            data.Add(CalculateRightCompressionsPercent(session));
            data.Add(CalculateAverageDepthPercent(session));
            data.Add(CalculateRightHandPositionPercent(session));
        }

        private int CalculateTotalCompressionsCount(CprSession session)
        {
           // Stored because CalculateRightCompressionsPercent divides by this property rather than
           // counting again.
           TotalCompressionsCount = session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).Count();
           return TotalCompressionsCount;
        }

        private double CalculateAverageFrecuency(CprSession session)
        {
            // Gives compressions per minute over the whole session as 60 times the count divided
            // by session seconds, so 110 compressions in 55 s gives 120. The property keeps the
            // fraction, but the returned value is truncated.
            AverageFrecuency = (60 * session.Cycles.Sum(cycle => cycle.Compressions.Count())) / session.Time.TotalSeconds;
            return (int)AverageFrecuency;
        }

        private double CalculateAverageFrecuencyPercent(CprSession session)
        {
            // The int cast truncates the snapshot percent before it is stored as a double, so 87.9
            // becomes 87.
            AverageFrecuencyPercent = 
                (int) CompressionSnapshot.CalculateRatePercent(session.Cycles
                    .SelectNestedCollections(cycle => cycle.Compressions).ToList());

            return AverageFrecuencyPercent;
        }

        private int CalculateRightCompressionsCount(CprSession session)
        {
            var collection = session.Cycles.SelectNestedCollections(cycle => cycle.Compressions);
            foreach (Compression compression in collection)
            {
                // A compression is right only when it is deep enough and at least one sample shows
                // hands in place. If DepthEfficiencyParameter were 5, a depth of 25 would pass and
                // 24.9 would not. The loop adds to the property's existing value.
                if ( compression.Depth >= normalCompressionValue - config.DepthEfficiencyParameter)
                    if (compression.Data.Any(manekenData => manekenData.Hands))
                        RightCompressionsCount++;
            }

            return RightCompressionsCount;
        }


        private int CalculateRightCompressionsPercent(CprSession session)
        {
            // With no compressions this returns 0 instead of dividing, and the property keeps its
            // default.
            if(TotalCompressionsCount == 0)
                return 0;

            // The cast to double keeps the fraction, so 45 right out of 60 gives 0.75 and then 75
            // after multiplying.
            double num = ((double) RightCompressionsCount) / TotalCompressionsCount;
            num *= 100;
            RightCompressionsPercent = (int)num;
            return RightCompressionsPercent;

        }

        private int CalculateFalseCompressionCount(CprSession session)
        {
            // Every compression that is not right counts as false, whether it was too shallow or
            // had no hands in place, so false plus right equals the total.
            return FalseCompressionCount = session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).Count() - RightCompressionsCount;
        }

        private double CalculateAverageDepth(CprSession session)
        {
            int num =  session.Cycles.Sum(cycle => cycle.Compressions.Count());

            // Divides the summed depth by the compression count; with no compressions it returns 0
            // instead of dividing by zero.
            double sum = session.Cycles.Sum(cycle => cycle.Compressions.Sum(compression => compression.Depth));

            if (num != 0)
            {
                AverageDepth = sum / num;
                return AverageDepth;
            }

            return 0;
        }

        private double CalculateAverageDepthPercent(CprSession session)
        {
            AverageDepthPercent =
                CompressionSnapshot.CalculateRightDepthPercent(session.Cycles
                    .SelectNestedCollections(cycle => cycle.Compressions).ToList(), config.DepthEfficiencyParameter);

            return AverageDepthPercent;
        }

        private int CalculateRightHandPosition(CprSession session)
        {

            // Counts a compression as soon as any one of its samples reports hands in place.
            RightHandPosition = session.Cycles.SelectMany(cycle => cycle.Compressions, (cycle, compression) => compression)
                .Where(compression => compression.Data.Any(manekenData => manekenData.Hands)).Count();
            return RightHandPosition;
        }


        private int CalculateRightHandPositionPercent(CprSession session)
        {
            RightHandPositionPercent = (int)CompressionSnapshot.CalculateRightHandPositionPercent(session.Cycles
                .SelectNestedCollections(cycle => cycle.Compressions).ToList());
            return RightHandPositionPercent;
        }

        private int CalculateWrongHandPosition(CprSession session)
        {
            foreach (Cycle cycle in session.Cycles)
            {
                foreach (Compression compression in cycle.Compressions)
                {

                    // All is true on an empty Data sequence, so a compression with no samples
                    // counts as wrong here, while Any in the right-hand count is false for it.
                    // Each compression therefore lands in exactly one of the two counts.
                    if (compression.Data.All(manekenData => !manekenData.Hands))
                    {
                        WrongHandPosition++;
                    }
                }
            }

            return WrongHandPosition;
        }

        private int CalculateIncompleteRelease(CprSession session)
        {
           // A release value at or above the configured parameter counts as an incomplete release.
           IncompleteRelease = session.Cycles.SelectMany(cycle => cycle.Compressions, (cycle, compression) => compression)
                .Where(compression => compression.Release >= config.RealeaseEfficiencyParameter).Count();
            return IncompleteRelease;
        }


        private string CalculateRatio(CprSession session)
        {
            int sum =  session.Cycles.Sum(cycle => cycle.Ventilation.Count());
            int count = session.Cycles.Sum(cycle => cycle.Compressions.Count());

            // Integer division gives per-cycle averages as ventilations:compressions, truncated: 8
            // ventilations and 122 compressions over 4 cycles give "2:30". With no cycles the
            // division throws DivideByZeroException.
            Ratio = (sum / session.Cycles.Count).ToString() + ":" + (count / session.Cycles.Count).ToString();
            return Ratio;
        }
    }
}
