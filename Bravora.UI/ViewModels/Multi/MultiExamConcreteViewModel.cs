/*
 * Shows one dummy's live exam panel in the multi-dummy exam. The label strings combine the shared
 * language instance with the injected DummyViewModel. The chart bands and volume sliders are
 * worked out once in the constructor from the CPR configuration and the UI chart coefficients, so
 * later configuration changes do not move them. A messenger string containing "ChangeLanguage"
 * goes through Handler into the Localisation setter, which refreshes every binding and the dummy's
 * own localisation.
 */
using Bravora.Core.Configuration;
using Bravora.UI.Common;
using Bravora.UI.Navigation;

namespace Bravora.UI.ViewModels.Multi
{
    public class MultiExamConcreteViewModel : BaseViewModel
    {
        private int volumeChartFrom;

        private int volumeChartWidth;

        private int compressionDepth;

        private int compressionDepthView;

        private int compressionRelease;

        /// <summary>
        /// The volume slider bounds are kept as text so the Ml labels can append the unit directly.
        /// </summary>
        private string volumeSliderFrom;

        private string volumeSliderTo;

        /// <summary>
        /// The setter ignores its value; assigning a Language only raises the change notification,
        /// for every property so the localised labels follow, and refreshes the dummy.
        /// </summary>
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                OnPropertyChanged(string.Empty);
                Dummy.Localisation = new Language();
            }
        }
        /// <summary>
        /// Composite labels are rebuilt on every read, but this class raises no notification for
        /// them except the all-properties one from Localisation, so changes to Dummy values alone
        /// do not refresh them.
        /// </summary>
        public string AverageVolume => LanguageLocalisation.getInstance().AverageVolume + " : " + Dummy.AvgVolume.ToString() + " " + LanguageLocalisation.getInstance().Ml;

        public string Student => LanguageLocalisation.getInstance().Student + " : " + Dummy.StudentName;

        public string Group => LanguageLocalisation.getInstance().Group + " : " + Dummy.StudentGroup;

        public string Sec => Dummy.FractionTime.ToString() + " " + LanguageLocalisation.getInstance().Sec;

        public string CurrentCompressionMm => Dummy.CurrentCompression.ToString() + " " + LanguageLocalisation.getInstance().Mm;

        /// <summary>
        /// VolumeSliderFrom's setter notifies only its own name, so this unit label picks up a new
        /// value only on the all-properties notification.
        /// </summary>
        public string VolumeSliderFromMl => VolumeSliderFrom + " " + LanguageLocalisation.getInstance().Ml;

        public string VolumeSliderToMl => VolumeSliderTo + " " + LanguageLocalisation.getInstance().Ml;

        public string CompressionDepthViewMm => CompressionDepthView.ToString() + " " + LanguageLocalisation.getInstance().Mm;

        public int VolumeChartFrom
        {
            get => volumeChartFrom;
            set
            {
                volumeChartFrom = value;
                OnPropertyChanged(nameof(VolumeChartFrom));
            }
        }

        public int VolumeChartWidth
        {
            get => volumeChartWidth;
            set
            {
                volumeChartWidth = value;
                OnPropertyChanged(nameof(VolumeChartWidth));
            }
        }

        public int CompressionDepth
        {
            get => compressionDepth;
            set
            {
                compressionDepth = value;
                OnPropertyChanged(nameof(CompressionDepth));
            }
        }

        private int CompressionRelease
        {
            set
            {
                compressionRelease = value;
                OnPropertyChanged(nameof(CompressionRelease));
            }
        }
        public string VolumeSliderFrom
        {
            get => volumeSliderFrom;
            set
            {
                volumeSliderFrom = value;
                OnPropertyChanged(nameof(VolumeSliderFrom));
            }
        }

        public string VolumeSliderTo
        {
            get => volumeSliderTo;
            set
            {
                volumeSliderTo = value;
                OnPropertyChanged(nameof(VolumeSliderTo));
            }
        }

        public int CompressionDepthView
        {
            get => compressionDepthView;
            set
            {
                compressionDepthView = value;
                OnPropertyChanged(nameof(CompressionDepthView));
            }
        }

        public DummyViewModel Dummy { get; set; }
        private UiConfiguration uiConfig = UiConfiguration.Instance;

        public MultiExamConcreteViewModel(INavigationService navigationService, 
            GalaSoft.MvvmLight.Messaging.IMessenger messenger,
            DummyViewModel dummy)
            : base(navigationService, messenger)
        {
            this.Dummy = dummy;
            // Convert.ToInt32 rounds half to even; for example, a parameter of 100 and a
            // coefficient of 0.5 give 50.
            VolumeChartFrom = System.Convert.ToInt32(CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2 * this.uiConfig.VentilationChartCoef);
            // The band spans from VentilationEfficiencyParameter2 up to 700 minus
            // VentilationEfficiencyParameter1, the same range the sliders show below. With
            // parameters 100 and 100 and a coefficient of 0.5 it is (700-100-100)*0.5 = 250, and
            // it turns negative once the two parameters sum past 700.
            VolumeChartWidth = System.Convert.ToInt32((700 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1) * this.uiConfig.VentilationChartCoef);

            // For example, a DepthEfficiencyParameter of 5 gives 35, shown by
            // CompressionDepthViewMm.
            CompressionDepthView = 40 - CoreConfiguration.Default.CprConfiguration.DepthEfficiencyParameter;
            // This is the same 40-minus-parameter value scaled and subtracted from the chart
            // height, so a larger depth gives a smaller number: height 300, coefficient 2 and
            // parameter 5 give 300-70 = 230.
            CompressionDepth = System.Convert.ToInt32(this.uiConfig.CompressionChartHeight - (40 - CoreConfiguration.Default.CprConfiguration.DepthEfficiencyParameter) * this.uiConfig.CompressionChartCoef);
            // For example, height 300, coefficient 2 and release parameter 10 give 300-20+800 =
            // 1080.
            CompressionRelease = System.Convert.ToInt32((this.uiConfig.CompressionChartHeight - this.uiConfig.CompressionChartCoef * CoreConfiguration.Default.CprConfiguration.RealeaseEfficiencyParameter) + 800.0);
            
            VolumeSliderFrom = CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2.ToString();
            VolumeSliderTo = (700 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1).ToString();
            // Every string sent through this messenger reaches Handler, not only language changes.
            messenger.Register<string>(this, this.Handler);
        }

        /// <summary>
        /// The message is matched as a substring, so any text containing "ChangeLanguage" counts,
        /// and a null message throws from Contains.
        /// </summary>
        private void Handler(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
                Localisation = new Language();
        }
    }
}
