/*
 * Shared chart layout settings: fixed chart heights, slider ranges taken from the core
 * configuration for the current ManekenType, and scale factors derived from them. Instance creates
 * the single object on first use, and its constructor loads the ranges.
 */
using Bravora.Core.Configuration;
using GalaSoft.MvvmLight;

namespace Bravora.UI.Common
{
    public class UiConfiguration:ObservableObject
    {
        private static UiConfiguration instance;

        private int compressionSliderRange;
        private int ventilationSliderRange;

        public int CompressionChartHeight { get; } = 600;
        public int VentilationChartHeight { get; } = 500;
        public int MultiDummyChartEmptySpace { get; } = 200;
        public int SingleDummyChartEmptySpace { get; } = 50;

        private UiConfiguration()
        {
            UpdateValuesByManekenType();
        }

        public static UiConfiguration Instance => instance ?? (instance = new UiConfiguration());

        /// <summary>
        /// The scale is chart height divided by slider range, e.g. 600 / 120 = 5.0. A range of zero
        /// gives infinity, because the division is done in double.
        /// </summary>
        public double CompressionChartCoef => (CompressionChartHeight / (double)CompressionSliderRange);
        public double VentilationChartCoef => (VentilationChartHeight / (double)VentilationSliderRange);

        public int CompressionSliderRange
        {
            get { return compressionSliderRange; }
            set
            {
                // The coefficient is computed from the range, so its change is raised here as
                // well.
                compressionSliderRange = value;
                RaisePropertyChanged(nameof(CompressionSliderRange));
                RaisePropertyChanged(nameof(CompressionChartCoef));
            }
        }

        public int VentilationSliderRange
        {
            get { return ventilationSliderRange; }
            set
            {
                ventilationSliderRange = value;
                RaisePropertyChanged(nameof(VentilationSliderRange));
                RaisePropertyChanged(nameof(VentilationChartCoef));
            }
        }

        public void UpdateValuesByManekenType()
        {
            var config = CoreConfiguration.Default;
            // Any type other than Adult takes the baby ranges. Call this again after the type
            // changes to refresh bound values.
            var isAdult = CoreConfiguration.Default.ManekenType == ManekenType.Adult;
            CompressionSliderRange = isAdult ? config.CompressionSliderRangeAdult : config.CompressionSliderRangeBaby;
            VentilationSliderRange = isAdult ? config.VentilationSliderRangeAdult : config.VentilationSliderRangeBaby;
        }
    }
}
