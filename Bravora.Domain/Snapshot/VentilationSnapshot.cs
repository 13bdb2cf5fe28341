/*
 * Derives ventilation statistics from a list of Ventilation actions: average volume and rate, a
 * scored efficiency, and the volume of the last finished breath. The static helpers take the
 * volume thresholds as parameters, so they can also be called outside the constructor. Each
 * per-breath score is averaged over all ventilations passed in, including one still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Domain.Session;
using Bravora.Domain.Utils;

namespace Bravora.Domain.Snapshot
{
    public class VentilationSnapshot
    {
        public int AverageVolume { get; set; }
        public float AverageRate { get; set; }
        public double Efficiency { get; set; }
        public int LastVentilationVolume { get; set; }

        public VentilationSnapshot(ICollection<Ventilation> ventilations, Configuration configuration)
        {
            this.AverageVolume = CalculateAverageVolume(ventilations);
            this.AverageRate = CalculateAverageRate(ventilations);
            // VentilationEfficiencyParameter1 becomes releaseParameter and Parameter2 becomes
            // ventilationParameter.
            this.Efficiency = CalculateVentilationEfficiency(ventilations, configuration.VentilationEfficiencyParameter1, configuration.VentilationEfficiencyParameter2);
            // Only ended ventilations count, so a breath still in progress is skipped. The value
            // is 0 when none has ended.
            this.LastVentilationVolume = ventilations.LastOrDefault(c => c.IsEnded)?.Volume ?? 0;
        }

        private float CalculateAverageRate(ICollection<Ventilation> ventilations)
        {
            var count = ventilations.Count();
            if (count > 0)
            {
                return ventilations.Sum(v => v.Rate) / count;
            }

            return 0;
        }

        /// <summary>
        /// Integer sum divided by an integer count, so the result truncates. For example, 500 and
        /// 501 give 500.
        /// </summary>
        public static int CalculateAverageVolume(ICollection<Ventilation> ventilations)
        {

            var count = ventilations.Count;
            if (count > 0)
            {
                return ventilations.Sum(v => v.Volume) / ventilations.Count;
            }

            return 0;
        }

        /// <summary>
        /// Drops every action whose exact type is neither Ventilation nor Compression, so two
        /// ventilations separated only by inactivity count as adjacent. Each adjacent ventilation
        /// pair is classed fast if the gap from the end of one to the start of the next is under 2
        /// s, otherwise slow. The extra index++ makes pairs non-overlapping: for V V V, only the
        /// first two are paired. The result is the fast share as a percentage. Fewer than two
        /// ventilations return 0.
        /// </summary>
        public static double SpeedVentilationPercent(ICollection<ICprAction> actions)
        {
            if (actions.OfType<Ventilation>().Count() < 2)
            {
                return 0;
            }

            double fastCount = 0;
            double slowCount = 0;
            var ventilations = actions.Where(action =>
            {
                var actionType = action.GetType();
                return actionType == typeof(Ventilation) || actionType == typeof(Compression);
            }).ToList();
            for (int index = 0; index < ventilations.Count - 1; index++)
            {
                var ventilation = ventilations.ElementAt(index) as Ventilation;
                if (ventilation != null)
                {
                    var nextVent = ventilations.ElementAt(index + 1) as Ventilation;
                    if (nextVent != null)
                    {
                        var timeBetweenVent = nextVent.Data.First().DateTime - ventilation.Data.Last().DateTime;
                        if (2 > timeBetweenVent.TotalSeconds)
                        {
                            fastCount++;
                        }
                        else
                        {
                            slowCount++;
                        }

                        index++;
                    }
                } 
            }

            double res = (fastCount / (fastCount + slowCount))*100;
            return res.Clamp(0, 100);
        }

        /// <summary>
        /// Scores each breath with P = ventilationParameter and R = releaseParameter. Below P the
        /// score ramps linearly from 0 to 100. From P up to 700−R it is 100. From 700−R to 700−R+P
        /// it falls linearly back to 0, and outside these bands it is 0. Example with P=400 and
        /// R=100: volumes 200, 500 and 800 score 50, 100 and 50. Their mean of 66.7 times 1.1 gives
        /// 73.3, and results of 95 or more become 100.
        /// </summary>
        public static double CalculateVentilationEfficiency(ICollection<Ventilation> ventilations, double releaseParameter, double ventilationParameter)
        {
            double result = 0;
            if (ventilations.Count > 0)
            {
                foreach (var ventilation in ventilations)
                {
                    int volume = ventilation.Volume;
                    if (0 <= volume && volume < ventilationParameter)
                    {
                        result += 100 * volume / ventilationParameter;
                    }

                    if (ventilationParameter <= volume &&
                        volume < (700 - releaseParameter))
                    {
                        result += 100;
                    }

                    if ((700 - releaseParameter) <= volume &&
                        volume <= (700 - releaseParameter + ventilationParameter))
                    {
                        result += 100 + (70000 / ventilationParameter) - 100 * (volume + releaseParameter) / ventilationParameter;
                    }
                }
                result /= ventilations.Count;
                result *= 1.1;
                return result >= 95 ? 100 : result;
            }

            return result;
        }

        /// <summary>
        /// The percentage of breaths inside the full-score band [P, 700−R), with no boost or
        /// snapping. Example: 2 of 4 in the band gives 50. An empty list gives 0.
        /// </summary>
        public static double CalculateRightVentilationPercent(ICollection<Ventilation> ventilations, double releaseParameter, double ventilationParameter)
        {
            double result = 0;
            if (ventilations.Count > 0)
            {
                foreach (var ventilation in ventilations)
                {
                    int volume = ventilation.Volume;
                    if (ventilationParameter <= volume &&
                        volume < (700 - releaseParameter))
                    {
                        result += 100;
                    }
                }

                return result / ventilations.Count;
            }

            return result;
        }
    }
}
