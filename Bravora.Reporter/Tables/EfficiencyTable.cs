/*
 * Builds the efficiency row of the report: total, compression and ventilation efficiency plus a
 * flow fraction, appended to data in that order. Compression efficiency combines release, depth,
 * rate and hand-position scores from CompressionSnapshot, and ventilation efficiency comes from
 * VentilationSnapshot. The total weights these two with configured coefficients. It reads the
 * Compression and Ventilation properties rather than recomputing them, so those properties must be
 * set before it runs.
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
    internal class EfficiencyTable
    {
        public List<object> data = new List<object>();

        private int Total { get; set; }
        private int Compression { get; set; }
        private int Ventilation { get; set; }
        private int Flow { get; set; }
        private readonly Configuration config = CoreConfiguration.Default.SnapshotConfiguration();


        public EfficiencyTable(CprSession session)
        {
            // These two calls only fill the properties that CalculateTotal reads; both values are
            // computed again below when they are added to data.
            CalculateCompression(session);
            CalculateVentilation(session);
            data.Add(CalculateTotal(session));
            data.Add(CalculateCompression(session));
            data.Add(CalculateVentilation(session));
            data.Add(CalculateFlow(session));
        }

        private int CalculateTotal(CprSession session)
        {
            // Uses the stored scores, so it reflects whatever the last CalculateCompression and
            // CalculateVentilation calls set.
            Total = (int) CprSessionSnapshot.CalculateReanimationEfficiency(Compression, Ventilation,
                config.CompressionTotalEfficiencyCoef, config.VentilationTotalEfficiencyCoef);
            return Total;
        }

        private int CalculateCompression(CprSession session)
        {
            List<Compression> list =
                session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).ToList();

            double realeaseEff =
                CompressionSnapshot.CalculateRealeaseEfficiency(list, config.RealeaseEfficiencyParameter);
            int depthEff = CompressionSnapshot.CalculateDepthEfficiency(list, config.DepthEfficiencyParameter);
            // Turns the total rate of the flattened list into a score measured against the
            // configured rate parameter.
            double rateEff =
                CompressionSnapshot.CalculateRateEfficiency(CompressionSnapshot.CalculateTotalRate(list),
                    config.CompressionRateEfficiencyParameter);
            double handEff =
                CompressionSnapshot.CalculateHandPositionEfficiency(
                    CompressionSnapshot.CalculateRightHandPositionPercent(list));

            // Rounded to the nearest whole number, while the ventilation and flow values are
            // truncated by their casts.
            Compression =
                (int)
                    Math.Round(CompressionSnapshot.CalculateCompressionEfficiency(realeaseEff, depthEff, rateEff, handEff));
            return Compression;
        }

        private int CalculateVentilation(CprSession session)
        {
            List<Ventilation> ventilations =
                session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList();

            Ventilation =
                (int)
                    VentilationSnapshot.CalculateVentilationEfficiency(ventilations, config.VentilationEfficiencyParameter1,
                        config.VentilationEfficiencyParameter2);
            return Ventilation;
        }

        private int CalculateFlow(CprSession session)
        {
            // Flow compares the session duration with the time spent ventilating and the time
            // spent idle, each summed from sample timestamps.
            TimeSpan inactionTime = CalculateActionsTime(
                session.Cycles.SelectNestedCollections(cycle => cycle.Inactivity).ToList());
            TimeSpan ventilationTime = CalculateActionsTime(
                session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList());

            Flow = (int)CprSessionSnapshot.CalculateFraction(session.Time, ventilationTime, inactionTime);
            return Flow;
        }

        private TimeSpan CalculateActionsTime(IEnumerable<ICprAction> actions)
        {
            TimeSpan result = TimeSpan.Zero;
            foreach (ICprAction action in actions)
            {
                // An action with fewer than two samples has no measurable span and adds nothing.
                if (action.Data.Count() < 2)
                    continue;

                // Adds the span from the first to the last sample, so samples at 10.0 s and 11.5 s
                // add 1.5 s.
                result += action.Data.Last().DateTime - action.Data.First().DateTime;
            }
            return result;
        }
    }
}
