/*
 * Computes a read-only summary of a CprSession for display. It builds compression and ventilation
 * sub-snapshots from the actions of all cycles. From these it derives the compression fraction,
 * the overall efficiency and times such as inactivity. Both constructors need session.Current,
 * which is set only by Write, so at least one sample must have been written. Every duration is
 * measured from sample timestamps inside each action, not from wall time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bravora.Domain.Session;
using Bravora.Domain.Utils;
using static Bravora.Domain.Utils.NumbersExtentions;

namespace Bravora.Domain.Snapshot
{
    public class CprSessionSnapshot
    {
        #region Common
        public string Id { get; set; }
        public int CyclesCount { get; set; }
        public TimeSpan Time { get; set; }
        public double Fraction { get; set; }
        public double ReanimationEfficiency { get; set; }

        public int CompressionCurrentValue { get; set; }
        public int CompressionRate { get; set; }
        public int VentilationCurrentValue { get; set; }
        public float VentilationRate { get; set; }
        #endregion Common

        #region Сompression

        public CompressionSnapshot CompressionSnapshot { get; private set; }

        #endregion

        #region Ventilation

        public VentilationSnapshot VentilationSnapshot { get; private set; }

        #endregion

        public TimeSpan UnCompressionTime { get; set; }
        public TimeSpan InActivityTime { get; set; }

        /// <summary>
        /// The same as the next constructor except that CompressionSnapshot is built without a
        /// slider range.
        /// </summary>
        [Obsolete]
        public CprSessionSnapshot(CprSession session, Configuration configuration)
        {
            this.CompressionCurrentValue = session.Current.Compression;
            this.CompressionRate = session.Current.CompressionRate;
            this.VentilationCurrentValue = session.Current.Ventilation;
            this.VentilationRate = session.Current.VentilationRate;

            this.CompressionSnapshot = new CompressionSnapshot(   
                                                         session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).ToList(), 
                                                         session.Time, 
                                                         configuration);

            this.VentilationSnapshot = new VentilationSnapshot(
                                                        session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList(), 
                                                        configuration);

            // Must follow the sub-snapshot construction only by order of writing; it reads the
            // session directly, not the sub-snapshots.
            CommonParameters(session);

            this.ReanimationEfficiency = CalculateReanimationEfficiency(this.CompressionSnapshot.CompressionEfficiency, 
                                           this.VentilationSnapshot.Efficiency,
                                           configuration.CompressionTotalEfficiencyCoef, 
                                           configuration.VentilationTotalEfficiencyCoef);

            this.UnCompressionTime = CalculateUnCompressionTime(session);
            this.InActivityTime = CalculateActionsTime(session.Cycles.SelectNestedCollections(cycle => cycle.Inactivity));
        }


        public CprSessionSnapshot(CprSession session, Configuration configuration, int compressionSliderRange)
        {
            this.CompressionCurrentValue = session.Current.Compression;
            this.CompressionRate = session.Current.CompressionRate;
            this.VentilationCurrentValue = session.Current.Ventilation;
            this.VentilationRate = session.Current.VentilationRate;

            this.CompressionSnapshot = new CompressionSnapshot(
                                                                session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).ToList(),
                                                                session.Time,
                                                                configuration,
                                                                compressionSliderRange);

            this.VentilationSnapshot = new VentilationSnapshot(
                                                        session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList(),
                                                        configuration);

            CommonParameters(session);

            this.ReanimationEfficiency = CalculateReanimationEfficiency(this.CompressionSnapshot.CompressionEfficiency,
                                           this.VentilationSnapshot.Efficiency,
                                           configuration.CompressionTotalEfficiencyCoef,
                                           configuration.VentilationTotalEfficiencyCoef);

            this.UnCompressionTime = CalculateUnCompressionTime(session);
            this.InActivityTime = CalculateActionsTime(session.Cycles.SelectNestedCollections(cycle => cycle.Inactivity));
        }

        /// <summary>
        /// Counts every action that is not a Compression, so both inactivity and ventilation time
        /// are included.
        /// </summary>
        public static TimeSpan CalculateUnCompressionTime(CprSession session)
        {
            var unCompressionActions = 
                session.Cycles.SelectNestedCollections(cycle => 
                                                            cycle.CprActions.Where(action => !(action is Compression)));

            return CalculateActionsTime(unCompressionActions);
        }

        /// <summary>
        /// Works out the percentage of session time spent outside inactivity and ventilation.
        /// Example: 100 s session, 20 s ventilating and 20 s inactive gives 60. Clamp bounds that
        /// value to 40..70 before it goes into a fifth-degree polynomial. The polynomial's output
        /// is the returned Fraction.
        /// </summary>
        public static double CalculateFraction(TimeSpan sessionTime, TimeSpan ventilationTime, TimeSpan inactivityTime)
        {
            double fraction = ((double) (sessionTime - inactivityTime - ventilationTime).Ticks / sessionTime.Ticks)*100;

            var clampedFraction = fraction.Clamp(40, 70);
            return
                -21597.4805194 +
                2099.6599999961204 * clampedFraction -
                80.38727272712245 * clampedFraction.Pow(2) +
                1.5123333333304254 * clampedFraction.Pow(3) -
                0.01396363636360826 * clampedFraction.Pow(4) +
                0.00005066666666655829 * clampedFraction.Pow(5);

        }

        /// <summary>
        /// Takes the weighted sum over 100, raises it by 10%, and snaps anything above 95 to 100.
        /// Example: compression 80 weighted 60 and ventilation 70 weighted 40 gives (4800+2800)/100
        /// = 76, then 83.6.
        /// </summary>
        public static double CalculateReanimationEfficiency(double compressionEff, double ventilationEff, double compCoef, double ventCoef)
        {
            var eff = ((compressionEff * compCoef) + (ventilationEff * ventCoef)) / 100;
            eff *= 1.1;
            return eff > 95 ? 100 : eff;
        }

        /// <summary>
        /// Gives the same result as the InActivityTime computation in the constructors, filtering
        /// the actions by type instead of through Cycle.Inactivity.
        /// </summary>
        public static TimeSpan CalculateInactivityTime(CprSession session)
        {
            var inactivityActions = 
                session.Cycles.SelectNestedCollections(cycle => cycle.CprActions.Where(action => action is Inactivity));

            return CalculateActionsTime(inactivityActions);
        }
        #region ToString

        /// <summary>
        /// A multi-line text dump of the main figures. It relies on both sub-snapshots, which the
        /// constructors always set.
        /// </summary>
        public override string ToString()
        {
            var snapshot = new StringBuilder(1000);

            snapshot.AppendLine("========Common=========");
            snapshot.AppendLine();

            snapshot.AppendLine("ID - " + Id);
            snapshot.AppendLine($"Time - {Time}");
            snapshot.AppendLine($"CyclesCount - {CyclesCount}");
            snapshot.AppendLine($"UnCompressionTime - {UnCompressionTime}");
            snapshot.AppendLine($"TotalEff - {ReanimationEfficiency}%");
            snapshot.AppendLine();

            snapshot.AppendLine("========Compression=========");
            snapshot.AppendLine();
            snapshot.AppendLine($"CompressionValue - {CompressionCurrentValue}");
            snapshot.AppendLine($"CompressionRightHandPositionPercent - {CompressionSnapshot.RightHandPositionPercent}%");
            snapshot.AppendLine($"CompressionRate - {CompressionSnapshot.TotalRate}");
            snapshot.AppendLine($"CompressionRateEff - {CompressionSnapshot.RateEfficiency}%");
            snapshot.AppendLine($"CompressionReleaseEff - {CompressionSnapshot.RealeaseEfficiency}%");
            snapshot.AppendLine($"CompressionDepthEff - {CompressionSnapshot.DepthEfficiency}%");
            snapshot.AppendLine($"CompressionHandPositionEff - {CompressionSnapshot.HandPositionEfficiency}%");
            snapshot.AppendLine($"CompressionEff - {CompressionSnapshot.CompressionEfficiency}%");
            snapshot.AppendLine();

            snapshot.AppendLine("========Ventilation=========");
            snapshot.AppendLine();
            snapshot.AppendLine($"VentilationValue - {VentilationCurrentValue}");
            snapshot.AppendLine($"VentilationAverage - {VentilationSnapshot.AverageVolume}");
            snapshot.AppendLine($"VentilationEff - {VentilationSnapshot.Efficiency}%");

            return snapshot.ToString();
        }
        #endregion

            /// <summary>
            /// Fills the identity and timing fields. Id is taken from the manikin id, not the
            /// session id. Fraction uses the session's total Time against the summed ventilation
            /// and inactivity durations.
            /// </summary>
            private void CommonParameters(CprSession session)
            {
                this.Id = session.ManekenId;
                this.CyclesCount = session.Cycles.Count;
                this.Time = session.Time;
                var inActivityTime = CalculateActionsTime(session.Cycles.SelectNestedCollections(cycle => cycle.Inactivity).ToList());
                var ventilationTime = CalculateActionsTime(session.Cycles.SelectNestedCollections(cycle => cycle.Ventilation).ToList());
                this.Fraction = CalculateFraction(this.Time, ventilationTime, inActivityTime);
            }

            /// <summary>
            /// Adds, for each action, the span from its first to its last sample. Actions with
            /// fewer than two samples add nothing, and gaps between consecutive actions are never
            /// counted. Example: samples at 0.0 s and 1.5 s, then another action at 2.0 s and 3.0
            /// s, gives 2.5 s.
            /// </summary>
            private static TimeSpan CalculateActionsTime(IEnumerable<ICprAction> actions)
            {
                var time = TimeSpan.Zero;
                foreach (var action in actions)
                {
                    if (action.Data.Count() >= 2)
                    {
                        time += action.Data.Last().DateTime - action.Data.First().DateTime;
                    }
                }

                return time;
            }
        }
    }
