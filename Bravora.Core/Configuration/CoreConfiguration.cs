/*
 * Holds the application settings, loaded once from config.conf in the current directory and shared
 * through the static Default property. Json.NET maps each property by its JsonProperty text, not
 * its C# name, and that attribute also lets it fill the private setters when loading. When no file
 * exists, the built-in defaults below are used and written out. SnapshotConfiguration copies the
 * CPR parameters into the domain's snapshot settings.
 */
using System.IO;
using Newtonsoft.Json;

namespace Bravora.Core.Configuration
{
    public class CoreConfiguration
    {
        private const string ConfigName = "config.conf";

        /// <summary>
        /// Null until the first read of Default, after which every caller gets this same object.
        /// </summary>
        private static CoreConfiguration instance;

        /// <summary>
        /// Double-checked lazy load: the first caller reads the file, or creates defaults and
        /// writes them so the file exists on the next start. Inside the lock instance is checked
        /// again, so two early callers share the one that the first loaded.
        /// </summary>
        public static CoreConfiguration Default
        {
            get
            {
                if (instance != null) return instance;
                lock (SyncObj)
                {
                    if (instance != null) return instance;
                    if (File.Exists(ConfigName))
                    {
                        // A file that exists is taken as it is. Properties it lacks keep their
                        // initializer values, because Json.NET only sets the keys it finds.
                        instance = JsonConvert.DeserializeObject<CoreConfiguration>(File.ReadAllText(ConfigName));
                        return instance;
                    }

                    instance = new CoreConfiguration();
                    instance.Save();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Builds a new object on each call from the nested CprConfiguration.
        /// CurrentRateTimeInSeconds takes TimeInSecondsForCurrentRate, which is 5 seconds by
        /// default.
        /// </summary>
        public Bravora.Domain.Snapshot.Configuration SnapshotConfiguration()
        {
            var configuration = new Bravora.Domain.Snapshot.Configuration
            {
                RealeaseEfficiencyParameter = CprConfiguration.RealeaseEfficiencyParameter,
                VentilationEfficiencyParameter1 = CprConfiguration.VentilationEfficiencyParameter1,
                VentilationEfficiencyParameter2 = CprConfiguration.VentilationEfficiencyParameter2,
                DepthEfficiencyParameter = CprConfiguration.DepthEfficiencyParameter,
                CompressionRateEfficiencyParameter = CprConfiguration.CompressionRateEfficiencyParameter1,
                CurrentRateTimeInSeconds = CprConfiguration.TimeInSecondsForCurrentRate,
            };
            return configuration;
        }

        public void Save()
        {
            // Writes the whole object with indentation, including the nested network and CPR
            // settings, and overwrites any existing file.
            File.WriteAllText(ConfigName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// This chooses which depth range ManekenActor passes to snapshots: Adult takes
        /// CompressionSliderRangeAdult, and any other value takes the baby range.
        /// </summary>
        [JsonProperty("Тип манекена (Взрослый - 0, Ребенок - 1)")]
        public ManekenType ManekenType { get; set; } = ManekenType.Adult;

        [JsonProperty("Коэфициент умножения компрессии")]
        public double CompressionCoef { get; private set; } = 1;

        [JsonProperty("Коэфициент умножения вентиляции")]
        public double VentilationCoef { get; private set; } = 30;

        [JsonProperty("Коэфициент расчета общей эффективности для компрессии")]
        public double CompressionTotalEfficiencyCoef { get; private set; } = 75;

        [JsonProperty("Коэфициент расчета общей эффективности для  вентиляции")]
        public double VentilationTotalEfficiencyCoef { get; private set; } = 25;

        [JsonProperty("Максимальное значение комперссии для взрослого")]
        public int CompressionSliderRangeAdult { get; private set; } = 58;
        [JsonProperty("Максимальное значение объема вентиляции для взрослого")]
        public int VentilationSliderRangeAdult { get; private set; } = 1000;
        [JsonProperty("Максимальное значение комперссии для ребенка")]
        public int CompressionSliderRangeBaby { get; private set; } = 40;
        [JsonProperty("Максимальное значение объема вентиляции для ребенка")]
        public int VentilationSliderRangeBaby { get; private set; } = 350;

        [JsonProperty("Порог обнуления датчика компресии(мм.)")]
        public int CompressionNoise { get; private set; } = 5;

        [JsonProperty("Имя манекена:")]
        public string ManekenName { get; private set; } = "Александра";

        [JsonProperty("Настройки сети")]
        public NetworkConfiguration Network { get; private set; } = new NetworkConfiguration();

        [JsonProperty("Настройки СЛР")]
        public CprConfiguration CprConfiguration { get; private set; } = new CprConfiguration();

        [JsonProperty("Язык (RU - Русский, ENG - Английский)")]
        public string Language { get; set; } = "RU";
        
        [JsonProperty("Выключить теорию (true - выключить, false - включить)")]
        public bool IsTheoryDisabled { get; private set; } = false;

        [JsonProperty("Демонстрационный режим?")]
        public bool IsDemoMode { get; private set; } = false;

        /// <summary>
        /// A static field initializer, so it runs in the type initializer before Default can first
        /// be read, and the lock always has an object.
        /// </summary>
        private static readonly object SyncObj = new object();
    }
}
