/*
 * Builds the report header: start time, ManekenId, student group, student name and a localised
 * alive or not-alive verdict, appended to data in that order. For the verdict it recomputes
 * compression and ventilation efficiency with the same formulas EfficiencyTable uses. It then
 * weights the two with the configured coefficients to get a total.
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
    internal class HeadTable
    {
        public List<object> data = new List<object>();
        private readonly Configuration config = CoreConfiguration.Default.SnapshotConfiguration();

        private DateTime StartTime { get; set; }
        private string ManekenNumber { get; set; }
        private string StudentName { get; set; }
        private string StudentGroup{ get; set; }

        public HeadTable(CprSession session)
        {
            data.Add(CalculateStartTime(session));
            data.Add(CalculateManekenNumber(session));
            // Group is added before name, so data holds the group before the name.
            data.Add(SetStudentGroup(session));
            data.Add(SetStudentName(session));
            // Starts with the not-alive text. Only a total of 85 or more switches it; because the
            // total is already a truncated integer, 85 passes and 84 does not.
            string isAliveString = MainWindow.ChangeLocalisation().DummyNotAlived;
            if (CalculateTotalEff(session) >= 85)
            {
               isAliveString = MainWindow.ChangeLocalisation().DummyAlived;
            }
            data.Add(isAliveString);

        }

        private int CalculateTotalEff(CprSession session)
        {
            int compressionEff = CalculateCompressionEff(session);
            int ventilationEff = CalculateVentilationEff(session);
            // Weights the two integer scores with the configured coefficients, and the cast
            // truncates the result.
            int result = (int)
                CprSessionSnapshot.CalculateReanimationEfficiency(compressionEff, ventilationEff,
                    config.CompressionTotalEfficiencyCoef, config.VentilationTotalEfficiencyCoef);
            return result;
        }
        private int CalculateCompressionEff(CprSession session)
        {
            List<Compression> list =
                session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).ToList();

            double realeaseEff =
                CompressionSnapshot.CalculateRealeaseEfficiency(list, config.RealeaseEfficiencyParameter);
            int depthEff = CompressionSnapshot.CalculateDepthEfficiency(list, config.DepthEfficiencyParameter);
            double rateEff =
                CompressionSnapshot.CalculateRateEfficiency(CompressionSnapshot.CalculateTotalRate(list),
                    config.CompressionRateEfficiencyParameter);
            double handEff =
                CompressionSnapshot.CalculateHandPositionEfficiency(
                    CompressionSnapshot.CalculateRightHandPositionPercent(list));

            // Rounded to the nearest whole number before weighting, as in EfficiencyTable.
            return
                (int)
                    Math.Round(CompressionSnapshot.CalculateCompressionEfficiency(realeaseEff, depthEff, rateEff, handEff));
        }

        private int CalculateVentilationEff(CprSession session)
        {
            List<Ventilation> ventilations =
                session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList();

            // The cast truncates the ventilation score, while the compression score is rounded.
            return (int)
                    VentilationSnapshot.CalculateVentilationEfficiency(ventilations, config.VentilationEfficiencyParameter1,
                        config.VentilationEfficiencyParameter2);
        }

        private DateTime CalculateStartTime(CprSession session)
        {
            StartTime = session.StartTime.Value;
            return StartTime;
        }

        private string CalculateManekenNumber(CprSession session)
        {
            ManekenNumber = session.ManekenId;
            return ManekenNumber;
        }

        private string SetStudentName(CprSession session)
        {
            StudentName = session.StudentName;
            return StudentName;
        }

        private string SetStudentGroup(CprSession session)
        {
            StudentGroup = session.StudentGroup;
            return StudentGroup;
        }

    }


}
