/*
 * Builds a fixed-order list of integer ventilation statistics for one CPR session, computing each
 * in the constructor from the session's cycles and the snapshot configuration thresholds. Each
 * calculator stores its result in a private property and returns it for the list, and the mistakes
 * figure reuses two of those stored counts.
 */
using System.Collections.Generic;
using System.Linq;
using Bravora.Core.Configuration;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;
using Bravora.Domain.Utils;

namespace Bravora.Reporter.Tables
{
    class VentilationTable
    {
        private readonly Domain.Snapshot.Configuration config = CoreConfiguration.Default.SnapshotConfiguration();
        /// <summary>
        /// Filled in constructor order: average volume, total count, adequate, insufficient,
        /// override, speed percent, adequate percent, mistakes, so consumers read each figure by
        /// position.
        /// </summary>
        public List<int> data = new List<int>();

        private int AverageVolume { get; set; }
        private int VentilationTotalCount { get; set; }
        private int AdequateVolume { get; set; }
        private int AdequateVolumePercent { get; set; }
        private int InsufficientVolume { get; set; }
        private int OverrideVolume { get; set; }
        private int SpeedVentilationPercent { get; set; }
        private int Mistakes { get; set; }

        public VentilationTable(CprSession session)
        {
            data.Add(CalculateAverageVolume(session));
            data.Add(CalculateVentilationTotalCount(session));
            data.Add(CalculateAdequateVolume(session));
            data.Add(CalculateInsufficientVolume(session));
            data.Add(CalculateOverrideVolume(session));
            data.Add(CalculateSpeedVentilationPercent(session));
            data.Add(CalculateAdequateVolumePercent(session));
            // Must stay after the insufficient and override calculations because it sums their
            // stored properties; run earlier, it would return 0.
            data.Add(CalculateMistakes(session));
        }

        private int CalculateVentilationTotalCount(CprSession session)
        {
            VentilationTotalCount = session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).Count();
            return VentilationTotalCount;
        }
        private int CalculateAverageVolume(CprSession session)
        {
            var count = session.Cycles.Sum(cycle => cycle.Ventilation.Count());
            if(count > 0)
            {
                // Integer division truncates, so volumes 500 and 501 give 1001 / 2 = 500. With no
                // ventilations the property keeps its default of 0.
                AverageVolume = session.Cycles.Sum(cycle => cycle.Ventilation.Sum(ventilation => ventilation.Volume)) / count;
            }
            return AverageVolume;
        }
        private int CalculateAdequateVolume(CprSession session)
        {
            // Adequate means P2 <= volume < 700 - P1. For example, P1 = 100 and P2 = 400 count
            // volumes 400 through 599, leaving below 400 as insufficient and 600 and up as
            // override.
            AdequateVolume = session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation)
                .Count(ventilation => config.VentilationEfficiencyParameter2 <= ventilation.Volume && ventilation.Volume < 700 - config.VentilationEfficiencyParameter1);

            return AdequateVolume;
        }
        private int CalculateAdequateVolumePercent(CprSession session)
        {
            // The cast to int drops any fraction of the returned percentage, so 66.7 becomes 66.
            AdequateVolumePercent = (int)VentilationSnapshot.CalculateRightVentilationPercent(session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList(), config.VentilationEfficiencyParameter1, config.VentilationEfficiencyParameter2);
            return AdequateVolumePercent;
        }
        private int CalculateInsufficientVolume(CprSession session)
        {
            InsufficientVolume = session.Cycles
                .SelectMany(cycle => cycle.Ventilation, (cycle, ventilation) => ventilation)
                .Count(ventilation => ventilation.Volume < config.VentilationEfficiencyParameter2);
            return InsufficientVolume;
        }
        private int CalculateOverrideVolume(CprSession session)
        {
            OverrideVolume = session.Cycles
                .SelectMany(cycle => cycle.Ventilation, (cycle, ventilation) => ventilation)
                .Count(ventilation => ventilation.Volume >= 700 - config.VentilationEfficiencyParameter1);
            return OverrideVolume;
        }
        private int CalculateSpeedVentilationPercent(CprSession session)
        {
            // Unlike the other figures, this one is computed from the cycles' CPR actions rather
            // than their ventilations.
            SpeedVentilationPercent = (int)VentilationSnapshot.SpeedVentilationPercent(session.Cycles.SelectNestedCollections(cycle => cycle.CprActions).ToList());
            return SpeedVentilationPercent;
        }
        private int CalculateMistakes(CprSession session)
        {
            // Counts ventilations outside the adequate range; when P2 <= 700 - P1 this equals the
            // total minus the adequate count.
            Mistakes = InsufficientVolume + OverrideVolume;
            return Mistakes;
        }
    }
}
