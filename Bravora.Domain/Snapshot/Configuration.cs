/*
 * Settings read by the snapshot scoring; DepthEfficiencyParameter and
 * CompressionRateEfficiencyParameter default to 0, and RealeaseEfficiencyParameter is the divisor
 * in the release score.
 */
namespace Bravora.Domain.Snapshot
{
	public class Configuration
	{
		public int DepthEfficiencyParameter { get; set; }
		/// <summary>
		/// Left at 0, this gives z = -100, which moves the rate bands up by 100.
		/// </summary>
		public int CompressionRateEfficiencyParameter { get; set; }
		public int RealeaseEfficiencyParameter { get; set; } = 30;
		public int VentilationEfficiencyParameter2 { get; set; } = 400;
		public int CompressionTotalEfficiencyCoef { get; set; } = 75;
		public int VentilationTotalEfficiencyCoef { get; set; } = 25;
		public int VentilationEfficiencyParameter1 { get; set; }
		public int CurrentRateTimeInSeconds { get; set; } = 5;
	}
}
