/*
 * Computes chart band positions once from the CPR and UI configuration, then reacts only to
 * messenger traffic. String messages switch language, open a report, or record a session id. A
 * later DummyViewModel message sets the dummy, reads the stored session by that id and the dummy's
 * id, and hands the result to the dummy on the UI thread. The session id must therefore arrive
 * before the dummy, or the read uses a null id. Destroy drops every messenger registration of this
 * instance.
 */
using Bravora.Core.Configuration;
using Bravora.DataAccess;
using Bravora.Reporter;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;

namespace Bravora.UI.ViewModels.Single
{
    /// <summary>
    /// Result screen for a single exam. It waits for a session id string and then a DummyViewModel
    /// on the messenger, loads the stored session, and can open a printable report.
    /// </summary>
    public class SingleExamResultViewModel : PracticeItemViewModel
    {
        /// <summary>
        /// The setter ignores its value and raises a change only for Localisation itself, so it
        /// raises no change for the composed labels below.
        /// </summary>
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set => OnPropertyChanged("Localisation");
        }

        /// <summary>
        /// Created with the view model rather than injected; Handler uses it to load the finished
        /// session.
        /// </summary>
        private readonly ICprSessionRepository repository = new CprSessionRepository();
        private int paceGaugeFrom;
        private int paceGaugeTo;
        private int volumeChartFrom;
        private int volumeChartWidth;
        private int compressionDepth;
        private int compressionRelease;
        private int compressionReleaseWidth;
        private int paceChartFrom;
        private int paceChartTo;
        private string volumeSliderFrom;
        private string volumeSliderTo;
        private DummyViewModel dummy;
        private UiConfiguration uiConfig = UiConfiguration.Instance;

        public string AverageVolume => LanguageLocalisation.getInstance().AverageVolume + " : " + Dummy.AvgVolume.ToString() + " " + LanguageLocalisation.getInstance().Ml;

        /// <summary>
        /// The null-conditional operator keeps these labels from failing before a dummy arrives;
        /// AverageVolume, Sec, Min and Mm have no such guard.
        /// </summary>
        public string Student => LanguageLocalisation.getInstance().Student + " : " + Dummy?.StudentName;

        public string Group => LanguageLocalisation.getInstance().Group + " : " + Dummy?.StudentGroup;

        public string Sec => Dummy.FractionTime.ToString() + " " + LanguageLocalisation.getInstance().Sec;

        public string Min => Dummy.CompressionPace.ToString() + " / " + LanguageLocalisation.getInstance().Min;

        public string Mm => Dummy.AvgDepth.ToString() + " " + LanguageLocalisation.getInstance().Mm;

        public int PaceGaugeFrom
        {
            get => paceGaugeFrom;
            set
            {
                paceGaugeFrom = value;
                OnPropertyChanged(nameof(PaceGaugeFrom));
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
        public int PaceChartFrom
        {
            get => paceChartFrom;
            set
            {
                paceChartFrom = value;
                OnPropertyChanged(nameof(PaceChartFrom));
            }
        }

        public int PaceChartTo
        {
            get => paceChartTo;
            set
            {
                paceChartTo= value;
                OnPropertyChanged(nameof(PaceChartTo));
            }
        }

        public int PaceGaugeTo
        {
            get => paceGaugeTo;
            set
            {
                paceGaugeTo = value;
                OnPropertyChanged(nameof(PaceGaugeTo));
            }
        }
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
        public int CompressionRelease
        {
            get => compressionRelease;
            set
            {
                compressionRelease = value;
                OnPropertyChanged(nameof(CompressionRelease));
            }
        }
        public int CompressionReleaseWidth
        {
            get => compressionReleaseWidth;
            set
            {
                compressionReleaseWidth = value;
                OnPropertyChanged(nameof(CompressionReleaseWidth));
            }
        }

        /// <summary>
        /// Set from any messenger string that parses as a Guid; it stays null until such a message
        /// arrives.
        /// </summary>
        private string SessionId { get; set; }
        public System.Windows.Input.ICommand RestartExamCommand { get; set; }
        public DummyViewModel Dummy
        {
            get => dummy;
            set
            {
                // Setting the dummy re-raises every label built from it, because those labels are
                // computed properties with no fields of their own.
                dummy = value;
                OnPropertyChanged("Dummy");
                OnPropertyChanged("AverageVolume");
                OnPropertyChanged("Student");
                OnPropertyChanged("Group");
                OnPropertyChanged("Sec");
                OnPropertyChanged("Min");
                OnPropertyChanged("Mm");
            }
        }

        public SingleExamResultViewModel(INavigationService navigationService, GalaSoft.MvvmLight.Messaging.IMessenger messenger)
            : base(navigationService, messenger)
        {
            // Band positions use the same formulas and offsets as the training screen, so both
            // screens draw identical target ranges.
            PaceGaugeFrom = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1;
            PaceGaugeTo = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter2;
            // Example: parameters 400 and 600 with coefficient 0.5 give a start of 600*0.5 = 300
            // and a width of (700-600-400)*0.5 = -150.
            VolumeChartFrom = Convert.ToInt32(CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2 * uiConfig.VentilationChartCoef);
            VolumeChartWidth = Convert.ToInt32((700 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1) * uiConfig.VentilationChartCoef);
            // Example: chart height 600, depth parameter 50 and coefficient 5 give 600-(40-50)*5 =
            // 650.
            CompressionDepth = Convert.ToInt32(uiConfig.CompressionChartHeight - (40 - CoreConfiguration.Default.CprConfiguration.DepthEfficiencyParameter) * uiConfig.CompressionChartCoef);
            // Example: chart height 600, coefficient 5 and release parameter 10 give 600-50+550 =
            // 1100, and the next line then gives a width of 1150-1100 = 50.
            CompressionRelease = Convert.ToInt32(uiConfig.CompressionChartHeight - uiConfig.CompressionChartCoef * CoreConfiguration.Default.CprConfiguration.RealeaseEfficiencyParameter + 550);
            CompressionReleaseWidth = 1150 - CompressionRelease;
            // Example: a rate range of 100 to 120 gives a start of (100-80)*5+1200 = 1300 and a
            // width of (120-100)*5 = 100.
            PaceChartFrom = (CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1 - 80) * 5 + 1200;
            // Reads PaceGaugeTo, so it must stay after PaceGaugeTo is assigned above.
            PaceChartTo = (PaceGaugeTo - CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1) * 5;
            // The slider labels show plain millilitres, without the chart coefficient.
            VolumeSliderFrom = CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2.ToString();
            VolumeSliderTo = (700 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1).ToString();
            // Dummies go to Handler and strings go to CommandHandler; Destroy removes both
            // registrations together.
            messenger.Register<DummyViewModel>(this, Handler);
            Messenger.Register<string>(this, CommandHandler);
        }

        private void CommandHandler(string command)
        {
            // The language message is matched as a substring and tested first; PrintExam needs an
            // exact match, and any other string that parses as a Guid becomes the session id.
            if (command.Contains("ChangeLanguage"))
                Localisation = new Language();
            else if (command=="PrintExam")
            {
                // Reads Dummy.Id, so printing relies on a dummy message having arrived first.
                Bravora.Reporter.MainWindow w = new Bravora.Reporter.MainWindow(SessionId, Dummy.Id);
                w.Show();
            }
            else if (Guid.TryParse(command, out var sessionId))
            {
                // Stores the message text itself, which is the form GetById and the report window
                // receive.
                SessionId = command;
            }
        }

        /// <summary>
        /// Runs when the exam screen sends its dummy. The database read happens on the calling
        /// thread, and only the chart update is dispatched to the UI.
        /// </summary>
        private void Handler(DummyViewModel dummy)
        {
            // Assigning through the property raises the label notifications before the session is
            // loaded.
            Dummy = dummy;
            // загрузка из БД
            var result = repository.GetById(SessionId, Dummy.Id);
            // обновление Дамми и Графиков на экране
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Applying the loaded session changes data the view binds to, so it is dispatched;
                // CheckBeginInvokeOnUI runs it at once when already on the UI thread.
                Dummy.SetFullSession(result);
                
            });
        }

        public override void Destroy()
        {
            // Unregisters every message type for this instance, so a later dummy or print message
            // no longer reaches a destroyed screen.
            Messenger.Unregister(this);
            base.Destroy();
        }
    }
}
