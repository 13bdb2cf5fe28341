/*
 * Scores a set of compressions: each static method reduces the collection to one figure (rate per
 * minute, depth, release or hand placement), and the constructors store these figures and combine
 * the four efficiencies into CompressionEfficiency. Rate, average depth, hand position and current
 * rate use only ended compressions, while release, depth efficiency and right-depth percent
 * average over every compression passed in. Efficiencies sit on a roughly 0–100 scale built from
 * bands and fitted polynomials. TotalRate and RightHandPositionPercent must be computed before the
 * efficiencies that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Domain.Session;
using Bravora.Domain.Utils;


namespace Bravora.Domain.Snapshot
{
	public class CompressionSnapshot
	{
		public double TotalRate { get; set; }
		public double CurrentRate { get; set; }
		public double RealeaseEfficiency { get; set; }
		public double AverageDepth { get; set; }
		public double DepthEfficiency { get; set; }
		public double RateEfficiency { get; set; }
		public double CompressionEfficiency { get; set; }

		public double RightHandPositionPercent { get; set; }
		public double HandPositionEfficiency { get; set; }

		/// <summary>
		/// Same steps as the constructor below, except that depth efficiency uses the fixed upper
		/// depth of 60.
		/// </summary>
		[Obsolete]
		public CompressionSnapshot(ICollection<Compression> compressions, TimeSpan sessionTime, Configuration config)
		{
			RealeaseEfficiency = CalculateRealeaseEfficiency(compressions, config.RealeaseEfficiencyParameter);
			TotalRate = CalculateTotalRate(compressions);
			AverageDepth = CalculateAverageDepth(compressions);
			DepthEfficiency = CalculateDepthEfficiency(compressions, config.DepthEfficiencyParameter);

			RightHandPositionPercent = CalculateRightHandPositionPercent(compressions);
			HandPositionEfficiency = CalculateHandPositionEfficiency(RightHandPositionPercent);

			RateEfficiency = CalculateRateEfficiency(TotalRate, config.CompressionRateEfficiencyParameter);
			CompressionEfficiency = CalculateCompressionEfficiency(RealeaseEfficiency, DepthEfficiency, RateEfficiency, HandPositionEfficiency);
			CurrentRate = CalculateCurrentRate(compressions, config.CurrentRateTimeInSeconds);
		}

		/// <summary>
		/// compressionSliderRange becomes the upper depth limit for full depth credit.
		/// </summary>
		public CompressionSnapshot(ICollection<Compression> compressions, TimeSpan sessionTime, Configuration config, int compressionSliderRange)
		{
			RealeaseEfficiency = CalculateRealeaseEfficiency(compressions, config.RealeaseEfficiencyParameter);
			TotalRate = CalculateTotalRate(compressions);
			AverageDepth = CalculateAverageDepth(compressions);
			DepthEfficiency = CalculateDepthEfficiency(compressions, config.DepthEfficiencyParameter, compressionSliderRange);

			RightHandPositionPercent = CalculateRightHandPositionPercent(compressions);
			HandPositionEfficiency = CalculateHandPositionEfficiency(RightHandPositionPercent);

			RateEfficiency = CalculateRateEfficiency(TotalRate, config.CompressionRateEfficiencyParameter);
			CompressionEfficiency = CalculateCompressionEfficiency(RealeaseEfficiency, DepthEfficiency, RateEfficiency, HandPositionEfficiency);
			CurrentRate = CalculateCurrentRate(compressions, config.CurrentRateTimeInSeconds);
		}

		public static double CalculateRightHandPositionPercent(ICollection<Compression> compressions)
		{
			// A compression gets credit if any of its samples has Hands set, so 3 of 4 ended
			// compressions give 75; the float cast keeps the division from truncating to 0.
			var compressionsList = compressions.Where(c => c.IsEnded).ToList();
			if (compressionsList.Count == 0)
				return  0;

			var rightHandPositionCount = compressionsList.Count(tick => tick.Data.Any(data => data.Hands));
			return (float)rightHandPositionCount / compressionsList.Count * 100;
		}

		public static double CalculateHandPositionEfficiency(double rightPositionPercent)
		{
			double x = rightPositionPercent;
			// A fitted quartic that maps percent to score: 0% gives about 30.55 and 100% about
			// 99.92.
			return 30.5506 - 0.2133459 * x + 0.00971737 * x.Pow(2) + 0.0001654399 * x.Pow(3) - 1.71911 * 10.Pow(-6) * x.Pow(4);
		}

		public static double CalculateTotalRate(ICollection<Compression> compressions)
		{
			var compressionsList = compressions.Where(compression => compression.IsEnded).ToList();

			// At least two ended compressions are needed to measure a gap.
			if (compressionsList.Count < 2)
			{
				return 0;
			}

			var pauseTime = new TimeSpan();

			for (var index = 1; index < compressionsList.Count; index++)
			{
				var pause = compressionsList[index].Data.First().DateTime - compressionsList[index - 1].Data.Last().DateTime;

				// Gaps of a second or more count as a stop and are left out of the elapsed time,
				// so pausing does not lower the rate.
				if (pause.TotalSeconds < 1)
				{
					pauseTime += pause;
				}
			}

			var compressingTime = compressionsList.Sum(с => (с.Data.Last().DateTime - с.Data.First().DateTime).TotalSeconds);
			// Compressions per minute over compressing time plus short gaps; three compressions of
			// 0.4 s with two 0.2 s gaps give 60 * 3 / 1.6 = 112.5.
			return (60 * compressionsList.Count / (pauseTime.TotalSeconds + compressingTime));
		}

		public static double CalculateRatePercent(ICollection<Compression> compressions)
		{
			// This check counts all compressions; with fewer than two ended ones the rate is 0,
			// and so is the result.
			if (compressions.Count == 0)
                return 0;

			var totalRate = CalculateTotalRate(compressions);

			// Up to 100 the percent equals the rate, from 100 to 120 it is 100, and above 120 it
			// drops by the overshoot relative to 120 (150 → 125 → 75), floored at 0.
			if (100 >= totalRate)
			{
				return (totalRate).Clamp(0, 100);
			}

			if (120 < totalRate)
			{
				var percintageDeficitRate = 100 - ((totalRate * 100 / 120) - 100);
                return percintageDeficitRate.Clamp(0, 100);
            }

            return 100;
        }

		public static double CalculateRealeaseEfficiency(ICollection<Compression> compressions, double realeaseEfficiencyParameter)
		{
			if (compressions.Count > 0)
			{
				// Releases outside 0..parameter add nothing but still count in the divisor; with a
				// parameter of 30, a release of 15 adds 50 and a release of 0 adds 100.
				var totalRealeaseEfficiency = compressions
					.Where(compression => 0 <= compression.Release && compression.Release <= realeaseEfficiencyParameter)
					.Sum(compression => 100 - (100 * compression.Release / realeaseEfficiencyParameter));

				return totalRealeaseEfficiency / compressions.Count;
			}

			return 0;
		}

		/// <summary>
		/// Integer average over ended compressions; the fraction is truncated.
		/// </summary>
		public static int CalculateAverageDepth(ICollection<Compression> compressions)
		{
			var endedCompressions = compressions.Where(compression => compression.IsEnded).ToList();
			int compressionCount = endedCompressions.Count;
			// Returns 0 when nothing has ended, which avoids dividing by zero.
			if (compressionCount == 0)
				return compressionCount;

			int totalDepth = endedCompressions.Sum(compression => compression.Depth);
			return totalDepth / compressionCount;
		}

		[Obsolete]
		public static int CalculateDepthEfficiency(
			ICollection<Compression> compressions,
			int depthEfficiencyParameter)
		{
			// The fixed upper depth for full credit; the overload below takes it as a parameter.
			int maxCompressionDepthRaw = 60;

			if (compressions.Count > 0)
			{
				var totalDepthEfficiency = 0;

				foreach (var compression in compressions)
				{
					// The band [30-p, 50-p) earns 5 per unit above its bottom, from 0 up to 95;
					// with p = 0, a depth of 40 earns 50.
					if (30 - depthEfficiencyParameter <= compression.Depth && compression.Depth < 50 - depthEfficiencyParameter)
					{
						totalDepthEfficiency += (5 * (-30 + compression.Depth + depthEfficiencyParameter));
					}
					// From 50-p up to the limit a compression earns 100; depths below 30-p or
					// above the limit earn 0.
					if (50 - depthEfficiencyParameter <= compression.Depth && compression.Depth <= maxCompressionDepthRaw)
					{
						totalDepthEfficiency += 100;
					}
				}

				// Integer division truncates the average.
				return totalDepthEfficiency / compressions.Count;
			}

			return 0;
		}

		public static int CalculateDepthEfficiency(
			ICollection<Compression> compressions,
			int depthEfficiencyParameter,
		    int maxValue)
		{
			// Same bands as the obsolete overload, with maxValue as the upper limit for full
			// credit.
			if (compressions.Count > 0)
			{
				int totalDepthEfficiency = 0;
				foreach (var compressionDepth in compressions.Select(comp => comp.Depth))
				{
					if (compressionDepth >= 30 - depthEfficiencyParameter && compressionDepth < 50 - depthEfficiencyParameter)
					{
						totalDepthEfficiency += (5 * (compressionDepth - 30 + depthEfficiencyParameter));
					}
					if ((compressionDepth >= 50 - depthEfficiencyParameter) && compressionDepth <= maxValue)
					{
						totalDepthEfficiency += 100;
					}
				}

				return totalDepthEfficiency / compressions.Count;
			}

			return 0;
		}

		public static int CalculateRightDepthPercent(
			ICollection<Compression> compressions,
			int depthEfficiencyParameter)
		{
			if (compressions.Count > 0)
			{
				int totalDepthEfficiency = 0;

				foreach (var compression in compressions)
				{
					// Counts depths of at least 30-p with no upper limit; the integer result
					// truncates, so 2 of 3 gives 66.
					if (30 - depthEfficiencyParameter <= compression.Depth)
					{
						totalDepthEfficiency += 100;
					}
				}

				return totalDepthEfficiency / compressions.Count;
			}

			return 0;
		}

		public static double CalculateRateEfficiency(
			double rate,
			int efficiencyParameter)
		{
			// z moves every band by 100 minus the parameter, and the polynomials take rate+z, so
			// the curve keeps its shape. With 100 (z = 0), rates from 60 to 100 rise from about
			// 42.5 to 99.5, rates from 120 to 160 fall from about 99.6 to 42.6, and any rate
			// outside 60..160 scores 0.
			int z = efficiencyParameter - 100;
			double rateEfficiency = 0;
			if (60 - z <= rate && rate < 100 - z)
			{
				rateEfficiency = 531.5639043 - 21.89005879 * (rate + z) + 0.3088924 * (rate + z).Pow(2) - 0.001332 * (rate + z).Pow(3);
			}
			if (100 - z <= rate && rate < 120 - z)
			{
				rateEfficiency = 100;
			}
			if (120 - z <= rate && rate <= 160 - z)
			{
				rateEfficiency = -3516.6824133 + 79.3795845 * (rate + z) - 0.5702085 * (rate + z).Pow(2) + 0.001332 * (rate + z).Pow(3);
			}

			return rateEfficiency;
		}

		public static double CalculateCompressionEfficiency(
			double realeaseEff,
			double depthEff,
			double rateEff,
			double handPositionEff)
		{
			// The weakest efficiency sets the score, raised by 10%, and anything reaching 95
			// becomes 100: a minimum of 80 gives 88, and a minimum of 87 gives 95.7 → 100.
			var resultEfficiency = new[]{ realeaseEff, depthEff, rateEff, handPositionEff }.Min();
			resultEfficiency *= 1.1;
			if (resultEfficiency >= 95)
			{
				resultEfficiency = 100;
			}
			return resultEfficiency >= 95? 100: resultEfficiency;
		}

		private double CalculateCurrentRate(ICollection<Compression> compressions, int currentRateTimeInSeconds)
		{
			var compressionsCount = compressions.Count(compression => compression.IsEnded);
			// Skip keeps the last five ended compressions; with fewer, a negative skip keeps them
			// all and the method returns 0.
			var compressionsList = compressions
				.Where(compression => compression.IsEnded)
				.Skip(compressionsCount - 5)
				.ToList();

			if (compressionsList.Count < 5)
			{
				return 0;
			}

			var pauseTime = new TimeSpan();

			for (var index = 1; index < compressionsList.Count; index++)
			{
				var pause = compressionsList[index].Data.First().DateTime - compressionsList[index - 1].Data.Last().DateTime;

				if (pause.TotalSeconds < 1)
				{
					pauseTime += pause;
				}
			}

			var compressingTime = compressionsList.Sum(compression => (compression.Data.Last().DateTime - compression.Data.First().DateTime).TotalSeconds);
			// Same gap rule and formula as CalculateTotalRate over those five compressions;
			// results above 80 are lowered by 12, so 110 becomes 98.
			var currentRate = (60.0 * compressionsList.Count / (pauseTime.TotalSeconds + compressingTime));

			return currentRate > 80 ? currentRate - 12 : currentRate;
		}
	}
}
