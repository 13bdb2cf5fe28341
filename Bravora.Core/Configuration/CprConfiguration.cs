/*
 * CPR settings stored under their own key inside the configuration file. CompressionCount and
 * VentilationCount size each new CprSession, and the efficiency and rate values are copied into
 * snapshot settings by CoreConfiguration.SnapshotConfiguration.
 */
using Newtonsoft.Json;

namespace Bravora.Core.Configuration
{
    public class CprConfiguration
    {
        [JsonProperty("Количество компрессий")]
        public int CompressionCount { get; set; } = 30;

        [JsonProperty("Количество вентиляций")]
        public int VentilationCount { get; set; } = 2;

        [JsonProperty("Время реанимации в минутах")]
        public int ReanimationMinutes { get; set; } = 3;

        [JsonProperty("Параметр расчета выпуска копресии")]
        public int RealeaseEfficiencyParameter { get; set; } = 30;
        
        /// <summary>
        /// There is no initializer here, so a newly written file holds 0, as it also does for
        /// DepthEfficiencyParameter.
        /// </summary>
        [JsonProperty("Параметр расчета эффективности вентиляции 1")]
        public int VentilationEfficiencyParameter1 { get; set; }
        
        [JsonProperty("Параметр расчета эффективности вентиляции 2")]
        public int VentilationEfficiencyParameter2 { get; set; } = 400;

        [JsonProperty("Параметр расчета глубины копресии")]
        public int DepthEfficiencyParameter { get; set; }

        /// <summary>
        /// This minimum is the value SnapshotConfiguration passes on as
        /// CompressionRateEfficiencyParameter.
        /// </summary>
        [JsonProperty("Мин. значение эффективного темпа компрессий")]
        public int CompressionRateEfficiencyParameter1 { get; set; } = 100;
        
        [JsonProperty("Макс. значение эффективного темпа компрессий")]
        public int CompressionRateEfficiencyParameter2 { get; set; } = 120;
       
        [JsonProperty("Время в секундах для расчета текущего темпа")]
        public int TimeInSecondsForCurrentRate { get; set; } = 5;
    }
}
